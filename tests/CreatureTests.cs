/*
 * Runs creature tests against a freshly built main scene. TestKit builds the scene and moves
 * creatures the way a player would: walk to them, vacuum them up, carry them and drop them. It
 * also reads state through extension methods and, for private fields, through reflection. Every
 * test in this file starts from TestKit.Scene, so the tutorial is already stopped and parents are
 * disabled before any creature is placed. Private fields such as target, nextTarget, timeOnCurr,
 * ui and m_Bars are looked up by name, so renaming them breaks these tests only when they run.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using A = Behavior.Action;

/// <summary>
/// Shared helpers, also called by the Boss and demo tests. The extension methods on MainScene and
/// GameObject let a test read as a sequence of player actions and mood lookups.
/// </summary>
static class TestKit
{
    /// <summary>Main scene past the tutorial, parents off; the tutorial's Bart waits at the door.</summary>
    public static MainScene Scene(int seed = 1)
    {
        // The seed goes only to Build. One frame is stepped on the new scene before the tutorial
        // is stopped and parents are disabled.
        var s = MainScene.Build(seed);
        Host.Step();
        s.tutorial.StopTutorial();
        s.disableParents.value = true;
        return s;
    }
    /// <summary>
    /// The tutorial's Bart, read through the scene's activeBart reference; the tests bring it into
    /// play with Put.
    /// </summary>
    public static GameObject Bart(this MainScene s) => s.activeBart.value;
    /// <summary>Walks to go, vacuums it up, holds it 0.12 s (a decision), carries it (facing +z) until it hangs over (x, z) and lets go.</summary>
    public static GameObject Put(this MainScene s, GameObject go, float x, float z)
    {
        // The player stops 1.2 units from go, the same distance by which the drop point below is
        // pulled back along z.
        s.WalkTo(go, 1.2f);
        s.PickUp(go);
        // Worked example: for Put(b, 4, 1) the player stands at (4, 0, -0.2). Facing +z, the held
        // object then hangs 1.2 units ahead, over (4, 1).
        s.WalkTo(new Vector3(x, 0, z - 1.2f));
        // A point far out along +z at the same x keeps the carried object straight ahead on the z
        // axis, so only z needs the 1.2 offset.
        s.Face(new Vector3(x, 0, 99));
        // Holding for 0.12 s gives the creature one decision while held; the tests that wait for
        // IsHeld use the same 0.12 s window.
        Host.Run(0.12f);
        s.Drop();
        return go;
    }
    public static GameObject New(this MainScene s, MonsterType t, float x, float z)
    {
        // One frame runs after Spawn so the new creature exists in the scene before Put walks over
        // to it.
        var c = s.parentManager.Spawn(t);
        Host.Step();
        return s.Put(c, x, z);
    }
    /// <summary>
    /// Returns the component's own array, so tests write moods straight into it. Index 0 is the
    /// mood that eating raises and index 2 the one that sleeping raises.
    /// </summary>
    public static float[] MoodValues(this GameObject c) => c.GetComponent<Moods>().moods;
    public static A Act(this GameObject c) => c.GetComponent<Behavior>().CurrentAction();
    /// <summary>
    /// Looks up a non-public instance field by name and casts its value. If no field has that name,
    /// GetField returns null and the call throws.
    /// </summary>
    public static T Priv<T>(object o, string f) => (T)o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Counts every entry in the AudioSource's played list that equals the clip, so a clip played
    /// twice counts 2.
    /// </summary>
    public static int Played(this Component c, AudioClip clip) => c.GetComponent<AudioSource>().played.Count(x => x == clip);
    /// <summary>
    /// The log keeps every line written so far, so an exception logged at any point in the test
    /// makes this fail.
    /// </summary>
    public static void NoException() => Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    /// <summary>Runs frames on a thread; false if they did not finish in time (a hang).</summary>
    public static bool Finishes(float seconds)
    {
        // The worker reads stop on every iteration, and stop is set after the join. A loop still
        // running after the wait therefore ends at its next check.
        bool stop = false;
        // The frame count is seconds / 0.02, so Finishes(1) steps 50 frames. The catch swallows
        // errors so only a hang returns false, and IsBackground keeps a hung thread from holding
        // the process open.
        var t = new Thread(() => { try { for (int i = 0; i < seconds / 0.02f && !stop; i++) Host.Step(); } catch { } }) { IsBackground = true };
        t.Start();
        // Waits at most 10 000 ms of real time. True means the loop either ran all its frames or
        // threw and was caught.
        bool done = t.Join(10000);
        stop = true;
        return done;
    }
    /// <summary>Screen point of go plus an offset (the screen is 800 x 600, the UI's authored size).</summary>
    public static Vector3 Screen(GameObject go, float dy = 0, float dx = 0) =>
        Camera.main.WorldToScreenPoint(go.transform.position) + new Vector3(dx, dy, 0);
    /// <summary>
    /// Compares distance rather than each axis: the check passes when the vectors lie less than tol
    /// apart, 0.01 by default.
    /// </summary>
    public static void Near(Vector3 e, Vector3 a, float tol = 0.01f) => Assert.True((e - a).magnitude < tol, $"{e} vs {a}");
}

/// <summary>
/// Each test builds a new scene, places the tutorial Bart, and steps frames until the expected
/// action, mood or UI state appears or the time limit passes.
/// </summary>
public class CreatureTests
{
    // ---- Behavior ----
    [Fact]
    public void Creature_HopsIdle_IsHeld_WalksToFoodAndEatsIt()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        var anim = b.GetComponent<Animator>();
        // Four seconds with no target are expected to put at least one Jump into the animator's
        // state history.
        Host.Run(4);
        Assert.Contains("Jump", anim.stateHistory);
        Assert.Equal(A.Default, b.Act());
        Assert.Null(TestKit.Priv<GameObject>(b.GetComponent<Behavior>(), "target"));
        // With no target yet, an item just dropped within 3 units draws it.
        var banana = s.Put(s.Buy(s.bananaDispenser), 7, 1);
        // The banana lands 3 units from Bart, so Bart starts InteractItem within a second without
        // walking.
        Assert.True(Host.RunUntil(() => b.Act() == A.InteractItem, 1));
        // Mood 0 is lowered to 20 so that, once back on the ground, eating is worth walking for.
        b.MoodValues()[0] = 20;
        s.PickUp(b);
        // Being picked up takes over within one 0.12 s decision.
        Assert.True(Host.RunUntil(() => b.Act() == A.IsHeld, 0.12f));
        Host.Run(5); // past the cooldown of the actions it left
        // Dropped at x = 3, 4 units from the banana at x = 7, so reaching it takes a MoveToTarget
        // with the Walk animation first.
        s.Put(b, 3f, 1);
        Assert.True(Host.RunUntil(() => b.Act() == A.MoveToTarget, 2));
        Assert.Equal("Walk", anim.currentState);
        float x = b.transform.position.x;
        Assert.True(Host.RunUntil(() => b.Act() == A.InteractItem, 3));
        // x must grow by more than 1 between MoveToTarget and InteractItem, which shows Bart
        // walked toward the banana.
        Assert.True(b.transform.position.x > x + 1);
        float hunger = b.MoodValues()[0];
        Host.Run(1);
        // One second of eating must raise mood 0 by more than 15.
        Assert.True(b.MoodValues()[0] > hunger + 15, $"{b.MoodValues()[0]}");
        // The banana's Obj keeps its own interaction time, which must reach about the one second
        // just run.
        Assert.True(banana.GetComponent<Obj>().interactTime > 0.9f);
        TestKit.NoException();
    }

    // ---- Behavior's rules: choice of action, cooldown, personality map ----
    [Fact]
    public void Behavior_TiredSleeps_HeldWins_CooldownDelaysGoingBackToSleep()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        Host.Run(1.5f);
        // Mood 2 set to 10 makes Sleep win the next decision.
        b.MoodValues()[2] = 10;
        Assert.True(Host.RunUntil(() => b.Act() == A.Sleep, 0.12f));
        Host.Run(1);
        // One second of sleep must lift mood 2 above 11.
        Assert.True(b.MoodValues()[2] > 11, $"{b.MoodValues()[2]}");
        // Put picks Bart up and drops it again. Three seconds later Sleep is still cooling down
        // and Bart is on Default; Sleep returns within 2 s more.
        s.Put(b, 4, 1);
        Host.Run(3);
        Assert.Equal(A.Default, b.Act());
        Assert.True(Host.RunUntil(() => b.Act() == A.Sleep, 2));
        // In the cooldown's last second a weak sleep (15 < Default's 30) is not multiplied.
        s.PickUp(b);
        b.MoodValues()[2] = 35;
        s.Put(b, 4, 1);
        // With mood 2 at 35, Sleep must not win at any point in the next 6 s.
        Assert.False(Host.RunUntil(() => b.Act() == A.Sleep, 6));
        TestKit.NoException();
    }

    [Fact]
    public void Behavior_MeetingCreaturesReactByPersonalityMap()
    {
        var s = TestKit.Scene();
        var b1 = s.Put(s.Bart(), 3, -0.5f);
        // Two Barts and two Grumpos are placed in pairs 0.9 apart, on rows 3 units apart in z, so
        // each creature meets one of its own kind.
        var b2 = s.New(s.bart, 3.9f, -0.5f);
        var g1 = s.New(s.grumpo, 3, 2.5f);
        var g2 = s.New(s.grumpo, 3.9f, 2.5f);
        Host.Run(0.5f);
        // Mood 1 starts at 50 for all four, so a rise above 53 or a fall below 46 within one
        // second can be read either way.
        foreach (var c in new[] { b1, b2, g1, g2 }) c.MoodValues()[1] = 50;
        Host.Run(1);
        Assert.All(new[] { b1, b2, g1, g2 }, c => Assert.Equal(A.InteractCreature, c.Act()));
        Assert.Equal("Positive", b1.GetComponent<Animator>().currentState);
        // Bart meeting Bart plays Positive and Grumpo meeting Grumpo plays Negative, which matches
        // the diagonal of the table in the next test.
        Assert.Equal("Negative", g1.GetComponent<Animator>().currentState);
        Assert.True(b1.MoodValues()[1] > 53 && b2.MoodValues()[1] > 53, $"{b1.MoodValues()[1]}");
        Assert.True(g1.MoodValues()[1] < 46 && g2.MoodValues()[1] < 46, $"{g1.MoodValues()[1]}");
        TestKit.NoException();
    }

    [Fact]
    public void PersonalityMap_TableForEveryOrderedPair()
    {
        var s = TestKit.Scene();
        var P = PersonalityMap.Interaction.Positive; var N = PersonalityMap.Interaction.Negative; var O = PersonalityMap.Interaction.Neutral;
        // Rows index the first personality and columns the second, in enum order 0 to 2. All nine
        // ordered pairs are checked; for example, (0, 2) must be Negative and (1, 1) Negative.
        var expected = new[,] { { P, O, N }, { O, N, P }, { N, P, O } };
        for (int a = 0; a < 3; a++)
            for (int b = 0; b < 3; b++)
                Assert.Equal(expected[a, b], s.personalityMap.GetBehavior((Personality)a, (Personality)b));
        // An enum value of 3, on either side of the call, must give Error instead of a table
        // entry.
        Assert.Equal(PersonalityMap.Interaction.Error, s.personalityMap.GetBehavior((Personality)3, Personality.Happy));
        Assert.Equal(PersonalityMap.Interaction.Error, s.personalityMap.GetBehavior(Personality.Happy, (Personality)3));
    }

    // A lone creature's target survives the creature search; installment bias.
    [Fact]
    public void Behavior_LoneCreatureSitsAtInstallment_BiasMultipliesGain()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        Host.Run(0.5f);
        b.MoodValues()[2] = 60;
        // Seat 0 of the installment; Bart is dropped right onto it.
        var spot = s.installment.getPositionAtIndex(0);
        s.Put(b, spot.x, spot.z);
        Assert.True(Host.RunUntil(() => b.Act() == A.InteractPermanentInstallment, 1.5f));
        // The installment is now full or its next free seat is no longer 0, which shows Bart took
        // seat 0.
        Assert.False(s.installment.hasOpenSpot() && s.installment.nextPositionIndex() == 0);
        float e = b.MoodValues()[2];
        Host.Run(1);
        float plain = b.MoodValues()[2] - e;
        s.installment.personalityBias = Personality.Happy;
        e = b.MoodValues()[2];
        Host.Run(1);
        float biased = b.MoodValues()[2] - e;
        // Both windows last one second, so the ranges are per-second changes in mood 2. With the
        // Happy bias the change must rise from about 2.5 to about 5.5.
        Assert.InRange(plain, 2.3f, 2.7f);
        Assert.InRange(biased, 5.3f, 5.7f);
        TestKit.NoException();
    }

    // The game-paused event is bound.
    [Fact]
    public void Behavior_GamePausedEventFreezesAndResumes()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        Host.Run(1);
        s.PickUp(b);
        // The throw gives Bart a velocity, so the pause must stop a moving body.
        s.Throw();
        var body = b.GetComponent<Rigidbody>();
        var v = body.velocity;
        // Each Dispatch of gamePaused toggles: the first freezes the creature, the second resumes
        // it.
        s.gamePaused.Dispatch();
        Host.Step();
        var p = b.transform.position;
        Host.Run(2);
        // While paused, the position holds within 0.01 for 2 s and the velocity reads zero.
        TestKit.Near(p, b.transform.position);
        Assert.Equal(Vector3.zero, body.velocity);
        s.gamePaused.Dispatch();
        Host.Step();
        // Resuming restores a velocity above 1 and turns gravity back on.
        Assert.True(body.velocity.magnitude > 1 && body.useGravity);
        Host.Run(0.5f);
        Assert.True((b.transform.position - p).magnitude > 1);
        // Paused at rest, gravity is given back on resume.
        Host.Run(3);
        // Velocity is forced to zero so the next pause starts from rest.
        body.velocity = Vector3.zero;
        s.gamePaused.Dispatch();
        Host.Run(0.5f);
        s.gamePaused.Dispatch();
        Host.Step();
        Assert.True(body.useGravity);
        TestKit.NoException();
    }

    // With no item in the scene every evaluation goes through.
    [Fact]
    public void Behavior_NoItemInScene_StillDecidesAndHops()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        Host.Run(4);
        // Skip(1) leaves out the first recorded state, so a Jump must appear after it.
        Assert.Contains("Jump", b.GetComponent<Animator>().stateHistory.Skip(1));
        TestKit.NoException();
    }

    /// <summary>
    /// Steps frames for the given seconds (1 s is 50 frames) and adds each frame's nextTarget, null
    /// included, to a set. The result shows which targets came up, not how often.
    /// </summary>
    static System.Collections.Generic.HashSet<GameObject> NextTargets(GameObject c, float seconds)
    {
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        var be = c.GetComponent<Behavior>();
        for (int i = 0; i < seconds / 0.02f; i++) { Host.Step(); seen.Add(TestKit.Priv<GameObject>(be, "nextTarget")); }
        return seen;
    }

    // The random searches end when no seat is free or every item is held.
    [Fact]
    public void Behavior_NoFreeSeatOrUnheldItem_DoesNotHang()
    {
        var s = TestKit.Scene();
        s.disableLifedraining.value = true;
        var b = s.Put(s.Bart(), 4, 2);
        Host.Run(2);
        // Two extra Barts are spawned, placed at (0, -5), then moved onto seats 0 and 1. After
        // that, hasOpenSpot reports no free seat.
        var sit = new[] { s.New(s.bart, 0, -5), s.New(s.bart, 0, -5) };
        for (int i = 0; i < 2; i++)
        {
            var p = s.installment.getPositionAtIndex(i);
            s.Put(sit[i], p.x, p.z);
            Assert.True(Host.RunUntil(() => sit[i].Act() == A.InteractPermanentInstallment, 1.5f));
        }
        // Waits, for at most 11 s, until Bart's timeOnCurr passes 9.8, so a decision falls inside
        // the Finishes window below.
        Host.RunUntil(() => TestKit.Priv<float>(b.GetComponent<Behavior>(), "timeOnCurr") > 9.8f, 11);
        Assert.False(s.installment.hasOpenSpot());
        // True means the frames of that second, run with every seat taken, completed within the
        // real-time limit.
        Assert.True(TestKit.Finishes(1));
        Assert.False(s.installment.hasOpenSpot());
        // Vacuuming up the only banana leaves the scene with no item that is not held.
        s.vacuum.target = s.Buy(s.bananaDispenser);
        s.vacuum.VacuumUp();
        Assert.True(TestKit.Finishes(1));
        Assert.Equal(A.Default, b.Act());
        TestKit.NoException();
    }

    // The creature listed first can pick the second.
    [Fact]
    public void Behavior_RandomCreatureTarget_FirstCanPickSecond()
    {
        var s = TestKit.Scene();
        s.disableLifedraining.value = true;
        var first = s.Put(s.Bart(), 4, 2);
        var second = s.New(s.bart, -4, 2);
        // Bart must come first in FindGameObjectsWithTag order, so the second creature is the one
        // listed after it.
        Assert.Same(first, GameObject.FindGameObjectsWithTag("Monster")[0]);
        // Ten seconds let Bart go through decisions before its nextTarget values are sampled.
        Host.Run(10);
        Assert.Contains(second, NextTargets(first, 1));
        TestKit.NoException();
    }

    // A random target can be an installment while items exist.
    [Fact]
    public void Behavior_RandomAnyTarget_CanBeInstallmentWhileItemsExist()
    {
        var s = TestKit.Scene();
        s.disableLifedraining.value = true;
        var b = s.Put(s.Bart(), 4, 2);
        s.Put(s.Buy(s.bananaDispenser), -4, 2);
        Host.Run(10);
        var seen = NextTargets(b, 1);
        Assert.Contains(s.installment.gameObject, seen);
        // In the same second's samples, both the installment and a tagged Object must appear, so
        // items do not shut out the installment.
        Assert.Contains(seen, t => t != null && t.CompareTag("Object"));
        TestKit.NoException();
    }

    // ---- a creature's stay (the one it meets sees it go) ----
    [Fact]
    public void Creature_ArrivesPickedUpStaysLeavesAndExitsThroughTheDoor()
    {
        var s = TestKit.Scene();
        var b = s.Bart();
        var c = b.GetComponent<Creature>();
        var ui = s.currentCreaturesUI.transform;
        float life = c.lifespan;
        Host.Run(1);
        // Before it is put down, the tutorial Bart is arriving: its lifespan does not fall and no
        // icon is shown.
        Assert.True(c.isArriving());
        Assert.Equal(life, c.lifespan);
        Assert.Equal(0, ui.childCount);
        s.Put(b, 4, 1);
        // Dropping it ends arriving, and its icon is added as the first child of the
        // current-creatures UI.
        Assert.False(c.isArriving());
        var icon = ui.GetChild(0);
        Assert.Same(s.bart.KnownSprite, icon.GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal(0, c.Played(s.landingClip));
        // The landing clip is not played at the drop itself but must play once within the next
        // second.
        Assert.True(Host.RunUntil(() => c.Played(s.landingClip) == 1, 1));
        foreach (var p in new[] { new Vector3(0, 0, 1), new Vector3(4, 0, -4) })
        {
            s.WalkTo(p);
            Host.Step();
            var d = b.transform.position - p;
            // The z angle of the icon's child 1 must cancel the bearing from the player to Bart.
            // Checking sin(turn / 2) near 0 accepts any turn that is a whole multiple of 360
            // degrees.
            float turn = icon.GetChild(1).localRotation.eulerAngles.z + Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            Assert.True(Mathf.Abs(Mathf.Sin(turn * Mathf.Deg2Rad / 2)) < 0.01f, $"{turn}");
        }
        life = c.lifespan;
        // With paused set, one second leaves the lifespan exactly as it was.
        s.paused.value = true;
        Host.Run(1);
        Assert.Equal(life, c.lifespan);
        s.paused.value = false;
        Host.Run(1);
        // One unpaused second takes about 1 off the lifespan.
        Assert.InRange(life - c.lifespan, 0.97f, 1.03f);
        bool left = false;
        c.LeftEvent.AddListener(() => left = true);
        Assert.True(Host.RunUntil(c.isLeaving, 16));
        // Once leaving, Bart has fired LeftEvent, the icon's child 0 is shown and the LeavingHalo
        // clone is active.
        Assert.True(left && icon.GetChild(0).gameObject.activeSelf);
        Assert.True(b.transform.Find("LeavingHalo(Clone)").gameObject.activeSelf);
        Assert.Equal(CreatureTask.CreatureTaskState.Paused, b.GetComponent<CreatureTask>().NextState);
        var g = s.New(s.grumpo, b.transform.position.x + 0.9f, b.transform.position.z);
        Assert.True(Host.RunUntil(() => g.Act() == A.InteractCreature, 1));
        // The score is mood 1 times 1.5, truncated. A mood of 61.5 gives 92.25, which becomes 92.
        Assert.Equal((int)(g.MoodValues()[1] * 1.5f), g.GetComponent<Creature>().GetScore());
        s.CarryToDoor(b);
        Assert.Same(b, s.leavingCreature.value);
        // Carrying Bart out through the door destroys both Bart and its icon, and Unity's ==
        // reports destroyed objects as null.
        Assert.True(b == null && icon == null);
        Host.Run(0.2f);
        TestKit.NoException();
    }

    // ---- moods ----
    [Fact]
    public void Moods_StartFull_DrainByDecrementPerSecond()
    {
        var s = TestKit.Scene();
        // Spawned but never put down. After one frame, every mood reads 100.
        var g = s.parentManager.Spawn(s.grumpo);
        Host.Step();
        Assert.All(g.MoodValues(), m => Assert.Equal(100, m, 1));
        Host.Run(2);
        // Two seconds take every mood from 100 to 99, a drain of 0.5 per second.
        Assert.All(g.MoodValues(), m => Assert.Equal(99, m, 1));
        TestKit.NoException();
    }

    [Fact]
    public void Moods_ClampedAlways_NoDrainWhileDisabledOrPaused()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        var m = b.MoodValues();
        s.disableMoods.value = true;
        // These values are written while moods are disabled. After a second they read 0, 100 and
        // 50, so clamping still runs while the drain does not.
        m[0] = -20; m[1] = 130; m[2] = 50;
        Host.Run(1);
        Assert.Equal(new float[] { 0, 100, 50 }, m);
        s.disableMoods.value = false;
        s.paused.value = true;
        Host.Run(1);
        // While paused, the clamped values stay exactly as they were.
        Assert.Equal(new float[] { 0, 100, 50 }, m);
        s.paused.value = false;
        Host.Run(1);
        // With both switches off, one second takes mood 2 from 50 to 49.5, while mood 0 stays at 0
        // within a small tolerance.
        Assert.InRange(m[0], -0.011f, 0);
        Assert.Equal(49.5f, m[2], 1);
    }

    // ---- mood face ----
    [Fact]
    public void MoodFace_FollowsCreature_SpriteAndTintByAverage_OffsetsForHeldTaskBars()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        var ms = b.GetComponent<MoodSummary>();
        var face = TestKit.Priv<GameObject>(ms, "ui");
        var img = face.GetComponent<UnityEngine.UI.Image>();
        Host.Run(1);
        // At rest the face sits 50 pixels above the creature on screen.
        TestKit.Near(TestKit.Screen(b, 50), face.transform.position);
        Assert.Same(ms.happy, img.sprite);
        s.Hover(b);
        Host.Step();
        // Hovering the creature moves the face to 125 pixels up and 25 pixels left.
        TestKit.Near(TestKit.Screen(b, 125, -25), face.transform.position);
        Assert.True(Host.RunUntil(b.GetComponent<CreatureTask>().HasActiveTask, 3));
        Host.Step();
        // Once the creature has an active task, the face moves to 130 up and 30 left.
        TestKit.Near(TestKit.Screen(b, 130, -30), face.transform.position);
        s.Hover(s.ground);
        Host.Step();
        // After the hover ends, the face keeps the 130-pixel lift with no sideways offset.
        TestKit.Near(TestKit.Screen(b, 130), face.transform.position);
        s.PickUp(b);
        // While Bart is held, the face follows the player, 190 pixels up, checked without stepping
        // a frame.
        TestKit.Near(TestKit.Screen(s.player, 190), face.transform.position);
        foreach (var (v, sprite) in new[] { (50f, ms.neutral), (10f, ms.sad), (80f, ms.happy) })
        {
            // All three moods are set to one value, so the average used for the face equals that
            // value: 50 gives neutral, 10 sad and 80 happy.
            for (int i = 0; i < 3; i++) b.MoodValues()[i] = v;
            Host.Step();
            Assert.Same(sprite, img.sprite);
            // The tint blends linearly by the average. At 80 it is 0.2 of sadColor plus 0.8 of
            // happyColor.
            var e = (1 - v / 100) * ms.sadColor + v / 100 * ms.happyColor;
            Assert.True(Mathf.Abs(e.r - img.color.r) + Mathf.Abs(e.g - img.color.g) + Mathf.Abs(e.b - img.color.b) < 0.01f);
        }
        TestKit.NoException();
    }

    // ---- mood change marker ----
    [Fact]
    public void MoodChangeMarker_SadOnDrop_HappyOnRise_FloatsUpFadesAndHides()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        var mc = b.GetComponent<MoodChangeUI>();
        var ui = TestKit.Priv<GameObject>(mc, "ui");
        var img = ui.GetComponent<UnityEngine.UI.Image>();
        Host.Run(2.5f);
        // After 2.5 s with no mood change, the marker is hidden.
        Assert.False(ui.activeSelf);
        b.MoodValues()[0] = 20;
        // Dropping mood 0 to 20 must show the marker within 1.1 s, using the decrease sprite.
        Assert.True(Host.RunUntil(() => ui.activeSelf, 1.1f));
        Assert.Same(mc.decreaseSprite, img.sprite);
        Host.Step();
        float y = ui.transform.position.y;
        Host.Run(0.5f);
        // Half a second later the marker has risen on screen and its alpha has fallen below 0.6.
        Assert.True(ui.transform.position.y > y && img.color.a < 0.6f);
        // It must then hide within another 0.6 s.
        Assert.True(Host.RunUntil(() => !ui.activeSelf, 0.6f));
        b.MoodValues()[0] = 80;
        // Raising mood 0 to 80 must show the marker again within 2.1 s, this time with the
        // increase sprite.
        Assert.True(Host.RunUntil(() => ui.activeSelf, 2.1f));
        Assert.Same(mc.increaseSprite, img.sprite);
        TestKit.NoException();
    }

    // ---- mood bars ----
    [Fact]
    public void MoodBars_ShowBesideHoveredCreature_FilledByMoods()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        var mu = b.GetComponent<MoodUI>();
        var bars = TestKit.Priv<GameObject>(mu, "m_Bars");
        Host.Run(1);
        // Without a hover, MoodUI is inactive and its bars are hidden.
        Assert.False(mu.IsActive() || bars.activeSelf);
        b.MoodValues()[0] = 40;
        s.Hover(b);
        Host.Step();
        Assert.True(mu.IsActive() && bars.activeSelf);
        // While the creature is hovered, the bars sit 60 pixels up and 40 pixels right of it.
        TestKit.Near(TestKit.Screen(b, 60, 40), bars.transform.position);
        for (int i = 0; i < 3; i++)
            Assert.Equal(b.MoodValues()[i] / 100, bars.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
        s.Hover(s.ground);
        // Hovering the ground hides the bars at once, with no frame stepped.
        Assert.False(mu.IsActive() || bars.activeSelf);
        TestKit.NoException();
    }
}
