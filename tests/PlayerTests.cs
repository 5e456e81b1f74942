/*
 * Builds the seeded main scene through PlayKit and drives the player with MainScene helpers,
 * simulated mouse positions and Host frames. It then asserts item counts, trigger call order, UI
 * activation, events and published values. Probe logs each IInteractTrigger callback as
 * "name:event" into a list the test owns, so a test can compare the exact sequence a single
 * interaction call produces. Each test ends with TestKit.NoException().
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class PlayKit
{
    /// <summary>
    /// Mouse position far outside the camera view, used wherever a test needs the pointer to rest
    /// on nothing.
    /// </summary>
    public static readonly Vector3 Sky = new Vector3(400, 100000, 0);
    /// <summary>The main scene (seeded) after its first frame; stop: the tutorial is ended first.</summary>
    public static MainScene Scene(bool stop = false)
    {
        var s = MainScene.Build(7);
        Host.Step();
        if (stop) s.tutorial.StopTutorial();
        return s;
    }
    /// <summary>
    /// Exact-line match on log entries from index from onward; callers pass an earlier
    /// Host.Log.Count so only lines written since then count.
    /// </summary>
    public static bool Logged(string line, int from = 0) => Host.Log.Skip(from).Contains(line);
    /// <summary>
    /// Live objects tagged "Object", used as the count of spawned shop items.
    /// </summary>
    public static int Items() => GameObject.FindGameObjectsWithTag("Object").Length;
    /// <summary>
    /// Popups are matched by their instance name plus the "(Clone)" suffix Unity gives instantiated
    /// objects; FirstOrDefault yields null when none exists.
    /// </summary>
    public static Popup Popup(string name) => Object.FindObjectsOfType<Popup>().FirstOrDefault(p => p.name == name + "(Clone)");
    public static int Count(string name) => Object.FindObjectsOfType<Popup>().Count(p => p.name == name + "(Clone)");
    /// <summary>
    /// Aims 0.8 units above the dispenser's pivot, projected to screen space.
    /// </summary>
    public static void MouseOn(ShopDispenser d) => Input.mousePosition = Camera.main.WorldToScreenPoint(d.transform.position + Vector3.up * 0.8f);
}

class Probe : MonoBehaviour, IInteractTrigger
{
    /// <summary>
    /// Must be assigned before any callback fires, otherwise Add dereferences a null list.
    /// </summary>
    public List<string> calls;
    void Add(string e) => calls.Add(name + ":" + e);
    public void Interact() => Add("Interact");
    public void InteractHoverEnter() => Add("HoverEnter");
    public void InteractHoverHold() => Add("HoverHold");
    public void InteractHoverLeave() => Add("HoverLeave");
    public void InteractHoldStart() => Add("HoldStart");
    public void InteractHold() => Add("Hold");
    public void InteractHoldEnd() => Add("HoldEnd");
}

public class PlayerTests
{
    [Fact]
    public void Interaction_NearestHoverHoldAndClick_ReachTheTriggers()
    {
        var s = PlayKit.Scene(true);
        var bars = s.activeBart.value.GetComponent<MoodUI>();
        int n = PlayKit.Items();
        // At the origin nothing is in reach, so InteractNearest spawns no item.
        s.WalkTo(Vector3.zero);
        s.interaction.InteractNearest(); Host.Step();
        Assert.Equal(n, PlayKit.Items());
        // Within 1.2 units of the coffee dispenser the nearest interaction buys one item, n to
        // n+1.
        s.WalkTo(s.coffeeDispenser.gameObject, 1.2f);
        s.interaction.InteractNearest(); Host.Step();
        Assert.Equal(n + 1, PlayKit.Items());
        var calls = new List<string>();
        // Trigger probe placed 0.2 units to the player's left on the Interactable layer; it is
        // closer than the dispenser, so it alone receives Interact and the item count stays n+1.
        var near = new GameObject("Near") { layer = MainScene.Interactable };
        near.transform.position = s.interaction.transform.position + new Vector3(-0.2f, 0, 0);
        near.AddComponent<BoxCollider>().isTrigger = true;
        near.AddComponent<Probe>().calls = calls;
        s.interaction.InteractNearest(); Host.Step();
        Assert.Equal(new[] { "Near:Interact" }, calls);
        Assert.Equal(n + 1, PlayKit.Items());
        Object.Destroy(near);
        // Hovering the creature shows its MoodUI; moving the pointer to Sky and hovering again
        // hides it.
        s.Hover(s.activeBart.value);
        Assert.True(bars.IsActive());
        Input.mousePosition = PlayKit.Sky;
        s.interaction.InteractMouseHover();
        Assert.False(bars.IsActive());
        PlayKit.MouseOn(s.coffeeDispenser);
        // Two hold frames, a click and a release on the dispenser yield exactly one more item,
        // n+2.
        s.interaction.InteractMouseHold(true); s.interaction.InteractMouseHold(true); s.interaction.InteractMouseClick();
        s.interaction.InteractMouseHold(false); Host.Step();
        Assert.Equal(n + 2, PlayKit.Items());
        Assert.NotNull(s.Buy(s.coffeeDispenser));
        TestKit.NoException();
    }

    [Fact]
    public void Interaction_EdgeLogic_HoverAndHoldChangesAndMisses()
    {
        var s = PlayKit.Scene(true);
        var calls = new List<string>();
        // Two solid colliders left and right of centre, both logging into the same calls list.
        Vector3 A = new Vector3(-2, 1, -1), B = new Vector3(2, 1, -1);
        foreach (var (nm, p) in new[] { ("A", A), ("B", B) })
        {
            var go = new GameObject(nm) { layer = MainScene.Interactable };
            go.transform.position = p;
            go.AddComponent<BoxCollider>();
            go.AddComponent<Probe>().calls = calls;
        }
        void At(Vector3? p) => Input.mousePosition = p.HasValue ? Camera.main.WorldToScreenPoint(p.Value) : PlayKit.Sky;
        // Clears the shared list first, so each assertion sees only the calls made by its own
        // action.
        string[] Do(System.Action a) { calls.Clear(); a(); return calls.ToArray(); }
        var i = s.interaction;
        // Hover edges: the first hover enters, a repeat on the same object holds, switching
        // objects leaves the old one before entering the new, and pointing at nothing only leaves.
        Assert.Equal(new[] { "A:HoverEnter" }, Do(() => { At(A); i.InteractMouseHover(); }));
        Assert.Equal(new[] { "A:HoverHold" }, Do(() => i.InteractMouseHover()));
        Assert.Equal(new[] { "A:HoverLeave", "B:HoverEnter" }, Do(() => { At(B); i.InteractMouseHover(); }));
        Assert.Equal(new[] { "B:HoverLeave" }, Do(() => { At(null); i.InteractMouseHover(); }));
        // First press starts the hold, the second continues it; moving to B while pressed ends A's
        // hold before starting B's.
        Assert.Equal(new[] { "A:HoldStart", "A:Hold" }, Do(() => { At(A); i.InteractMouseHold(true); i.InteractMouseHold(true); }));
        Assert.Equal(new[] { "A:HoldEnd", "B:HoldStart" }, Do(() => { At(B); i.InteractMouseHold(true); }));
        // Only the first release ends the hold; a second release produces no call.
        Assert.Equal(new[] { "B:HoldEnd" }, Do(() => { i.InteractMouseHold(false); i.InteractMouseHold(false); }));
        Assert.Equal(new[] { "B:HoldStart", "B:HoldEnd" }, Do(() => { i.InteractMouseHold(true); i.InteractMouseHold(false); }));
        // A click on empty space calls nothing; a click on A gives only Interact, with no hover
        // events.
        Assert.Empty(Do(() => { At(null); i.InteractMouseClick(); }));
        Assert.Equal(new[] { "A:Interact" }, Do(() => { At(A); i.InteractMouseClick(); }));
        TestKit.NoException();
    }

    [Fact]
    public void NearbySphere_ChestShowsStorageUI_LayoutRebuiltOnEnable()
    {
        var s = PlayKit.Scene(true);
        s.chest.m_Debug = true;
        // Baselines for layout rebuilds and log position, so the later checks count only this
        // test's changes.
        int rebuilt = LayoutRebuilder.RebuildCount, from = Host.Log.Count;
        Assert.False(s.storageUI.activeSelf);
        s.WalkTo(s.chest.gameObject, 1.5f); Host.Run(0.1f);
        Assert.True(s.storageUI.activeSelf);
        // Enabling the storage UI triggers exactly one layout rebuild.
        Assert.Equal(rebuilt + 1, LayoutRebuilder.RebuildCount);
        Assert.True(PlayKit.Logged("Log: Enter", from) && PlayKit.Logged("Log: Stay", from));
        s.WalkTo(Vector3.zero); Host.Run(0.1f);
        Assert.False(s.storageUI.activeSelf);
        Assert.True(PlayKit.Logged("Log: Exit", from));
        TestKit.NoException();
    }

    [Fact]
    public void Vacuum_PicksUpAndThrowsObjectsAndCreatures_Published()
    {
        // Tutorial left running here, unlike most other tests.
        var s = PlayKit.Scene();
        var banana = s.Buy(s.bananaDispenser);
        var bart = s.activeBart.value;
        s.PickUp(banana);
        Assert.Same(banana, s.vacuum.held);
        Assert.Same(banana, s.pickedUp.value);
        Assert.True(banana.GetComponent<Obj>().IsHeld);
        // Facing +z before the throw is why the thrown objects must end at positive z after 0.3 s.
        s.WalkTo(new Vector3(2, 0, -2)); s.Face(new Vector3(2, 0, 5)); Host.Step();
        // The held banana sits at m_HoldOffset in the player's local space, within 0.01 units.
        Assert.True(Vector3.Distance(s.player.transform.TransformPoint(s.vacuum.m_HoldOffset), banana.transform.position) < 0.01f);
        s.Throw();
        Assert.Same(banana, s.thrown.value);
        Assert.Null(s.vacuum.held);
        Assert.True(banana.GetComponent<Obj>().isJustThrown && !banana.GetComponent<Obj>().IsHeld);
        Host.Run(0.3f);
        Assert.True(banana.transform.position.z > 0);
        // Picking up the creature releases the banana, so one thing is held at a time, and
        // pickedUp publishes the latest pick.
        s.PickUp(banana);
        s.PickUp(bart);
        Assert.False(banana.GetComponent<Obj>().IsHeld);
        Assert.True(bart.GetComponent<Creature>().isHeld);
        Assert.Same(bart, s.pickedUp.value);
        s.Throw();
        Assert.Same(bart, s.thrown.value);
        // Right after the throw the creature is neither held nor grounded.
        Assert.False(bart.GetComponent<Creature>().isHeld || bart.GetComponent<Creature>().isGrounded);
        Host.Run(0.3f);
        Assert.True(bart.transform.position.z > 0);
        TestKit.NoException();
    }

    [Fact]
    public void ShopDispenser_BuiltInBuildMode_ThenPurchaseSpawnsRaisesPublishes()
    {
        var s = PlayKit.Scene(true);
        var d = s.ballDispenser;
        ShopItem raised = null;
        d.OnPurchase.AddListener(i => raised = i);
        Assert.False(d.m_DispenserBuilt);
        s.BuildDispenser(d);
        Assert.True(d.m_DispenserBuilt);
        // Building the dispenser does not raise OnPurchase.
        Assert.Null(raised);
        var ball = s.Buy(d);
        Assert.Same(s.ball, ball.GetComponent<Obj>().item);
        // The purchase spawns within 0.5 units of m_Outlet, raises OnPurchase with the ShopItem
        // and publishes it to purchased.
        Assert.True(Vector3.Distance(d.m_Outlet.position, ball.transform.position) < 0.5f);
        Assert.Same(s.ball, raised);
        Assert.Same(s.ball, s.purchased.value);
        TestKit.NoException();
    }

    [Fact]
    public void ShopDispenser_Guards_BuildModeDisableBuildDisablePurchase()
    {
        var s = PlayKit.Scene(true);
        var d = s.ballDispenser;
        // Clicking outside build mode leaves the dispenser unbuilt; m_DisableBuild then blocks
        // BuildDispenser too.
        s.ClickDispenser(d);
        Assert.False(d.m_DispenserBuilt);
        d.m_DisableBuild = true;
        s.BuildDispenser(d);
        Assert.False(d.m_DispenserBuilt);
        s.coffeeDispenser.m_DisablePurchase = true;
        // With m_DisablePurchase set, Buy returns null and purchased stays null.
        Assert.Null(s.Buy(s.coffeeDispenser));
        Assert.Null(s.purchased.value);
        TestKit.NoException();
    }

    [Fact]
    public void BuildModeHammer_OnWhileHeld_NotWhenDisabled()
    {
        var s = PlayKit.Scene(true);
        Assert.False(s.buildMode.value);
        s.PickUp(s.hammer);
        Assert.True(s.buildMode.value);
        s.Drop();
        Assert.False(s.buildMode.value);
        // With the component disabled, holding the hammer no longer turns on build mode.
        s.buildModeHammer.enabled = false;
        s.PickUp(s.hammer);
        Assert.False(s.buildMode.value);
        TestKit.NoException();
    }

    [Fact]
    public void HoverLabels_ChestOnPointer_DispenserOnMouse()
    {
        var s = PlayKit.Scene(true);
        var chestLabel = s.chest.transform.Find("Label").gameObject;
        var dispLabel = s.coffeeDispenser.transform.Find("Label").gameObject;
        Assert.False(chestLabel.activeSelf || dispLabel.activeSelf);
        // The chest label follows pointer-over events, the dispenser label the raw mouse position;
        // moving to the dispenser hides the chest label.
        s.MouseOver(s.chest.gameObject); Host.Step();
        Assert.True(chestLabel.activeSelf);
        PlayKit.MouseOn(s.coffeeDispenser); Host.Step();
        Assert.False(chestLabel.activeSelf);
        Assert.True(dispLabel.activeSelf);
        Input.mousePosition = PlayKit.Sky; Host.Step();
        Assert.False(dispLabel.activeSelf);
        TestKit.NoException();
    }

    [Fact]
    public void Attendance_EntryClickShowsThatType()
    {
        var s = PlayKit.Scene();
        s.ClickEntry(s.grumpo);
        Assert.Equal("Grumpo", s.attendance.m_DetailText.text);
        Assert.Same(s.grumpo.KnownSprite, s.attendance.m_DetailImage.sprite);
        TestKit.NoException();
    }

    [Fact]
    public void Sounds_NamedEffect_UnknownWarns_RandomSFXRepeats()
    {
        var s = PlayKit.Scene(true);
        var played = s.gameManager.GetComponent<AudioSource>().played;
        // Storing an item plays the clip named "Storage".
        s.ThrowIntoChest(s.Buy(s.bananaDispenser));
        Assert.Equal(new[] { "Storage" }, played.Select(c => c.name));
        // Without a "Storage" clip no new sound plays and a warning is logged instead.
        s.soundManager.m_Clips = new[] { s.successClip, s.failClip };
        s.ThrowIntoChest(s.Buy(s.bananaDispenser));
        Assert.Single(played);
        Assert.Contains("Warning: No sound effect named Storage", Host.Log);
        var amb = s.ambience.GetComponent<AudioSource>().played;
        int before = amb.Count;
        Host.Run(4);
        // Over 4 s the ambience plays two to four more clips, each named "Birds".
        Assert.InRange(amb.Count - before, 2, 4);
        Assert.All(amb, c => Assert.Equal("Birds", c.name));
        TestKit.NoException();
    }

    [Fact]
    public void TextureAnimator_FaceFollowsRigControls()
    {
        var s = PlayKit.Scene();
        var t = s.activeBart.value.transform;
        Vector2 Offset(string part) => t.Find("Model").Find(part).GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        // Rest offsets of the eyes texture are (0.25, 0.1), compared to 3 decimal places.
        Assert.Equal(0.25f, Offset("Eyes").x, 3);
        Assert.Equal(0.1f, Offset("Eyes").y, 3);
        // Moving the mouth control to (-0.2, 0.1) must give a mouth texture offset of (1, 0.5)
        // after one frame.
        t.Find("Rig").Find("CTRL_Mouth").localPosition = new Vector3(-0.2f, 0.1f, 0);
        Host.Step();
        Assert.Equal(1f, Offset("Mouth").x, 3);
        Assert.Equal(0.5f, Offset("Mouth").y, 3);
        TestKit.NoException();
    }
}
