/*
 * Exercises CreatureTask's cycle of Cooldown, ProcessingTask and Paused by running Host time and
 * feeding items. Most tests start from Bart(), which places a creature at (4, 1) and builds the
 * ball dispenser. They assert timers, the completed and failed events, mood and score changes,
 * played sounds, and the task icon's sprite, countdown, fill and screen position. AssignTask(item,
 * seconds) forces a task; a negative time makes it untimed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using St = CreatureTask.CreatureTaskState;

public class TaskTests
{
    /// <summary>
    /// Returns the scene, the placed creature and its CreatureTask.
    /// </summary>
    static (MainScene, GameObject, CreatureTask) Bart()
    {
        var s = TestKit.Scene();
        var b = s.Put(s.Bart(), 4, 1);
        s.BuildDispenser(s.ballDispenser);
        return (s, b, b.GetComponent<CreatureTask>());
    }

    // ---- tasks ----
    [Fact]
    public void Task_AfterCooldownAsksForAnItem_ExactItemCompletesIt()
    {
        var (s, b, t) = Bart();
        Assert.Equal(St.Cooldown, t.CurrentState);
        // No task after 2.5 s, but one within the next 0.6 s, so the first cooldown ends between
        // 2.5 and 3.1 s.
        Host.Run(2.5f);
        Assert.False(t.HasActiveTask());
        Assert.True(Host.RunUntil(() => t.CurrentState == St.ProcessingTask, 0.6f));
        var item = t.m_TaskedItem;
        Assert.Contains(item, new[] { s.banana, s.ball, s.coffee });
        Assert.True(t.HasActiveTask());
        // A new task starts with 15 s on its timer, checked to whole seconds.
        Assert.Equal(15, t.m_Timer, 0);
        int done = 0;
        t.FullyCompletedEvent.AddListener(i => done++);
        s.Feed(b, item);
        Host.Step();
        Assert.Equal(1, done);
        Assert.Equal(St.Cooldown, t.CurrentState);
        Assert.Null(t.m_TaskedItem);
        Assert.Equal(1, s.soundManager.Played(s.successClip));
        TestKit.NoException();
    }

    // ---- CreatureTask's states ----
    [Fact]
    public void Task_TimeoutFailsWithPenaltyAndSound_RepeatTaskComesBack_UntimedNeverFails()
    {
        var (s, b, t) = Bart();
        int failed = 0;
        t.FailedEvent.AddListener(() => failed++);
        t.AssignTask(s.ball, 1);
        t.m_RepeatTask = s.ball;
        t.m_RepeatTaskTimer = 5;
        float boredom = b.MoodValues()[1];
        // With a 1 s timer nothing fails by 0.9 s, and exactly one failure is raised by 1.1 s.
        Host.Run(0.9f);
        Assert.Equal(0, failed);
        Host.Run(0.2f);
        Assert.Equal(1, failed);
        Assert.Equal(1, s.soundManager.Played(s.failClip));
        // Failure lowers mood index 1 by about 25.55, compared after rounding to whole numbers.
        Assert.Equal(boredom - 25.55f, b.MoodValues()[1], 0);
        Assert.Equal(St.Cooldown, t.CurrentState);
        // The repeat task comes back within 3.1 s with its own 5 s timer.
        Assert.True(Host.RunUntil(() => t.CurrentState == St.ProcessingTask, 3.1f));
        Assert.Same(s.ball, t.m_TaskedItem);
        Assert.Equal(5, t.m_Timer, 0);
        // A -1 timer is untimed, so after 6 s there is still no further failure.
        t.AssignTask(s.coffee, -1);
        Host.Run(6);
        Assert.Equal(1, failed);
        Assert.Same(s.coffee, t.m_TaskedItem);
        TestKit.NoException();
    }

    [Fact]
    public void Task_SameCategoryItemCompletesWithSmallerPenalty_UnlessDisallowed()
    {
        var (s, b, t) = Bart();
        int cat = 0, full = 0;
        t.CategoryCompletedEvent.AddListener(() => cat++);
        t.FullyCompletedEvent.AddListener(i => full++);
        t.AssignTask(s.cake, 10);
        // Cake only matches the category, so CategoryCompletedEvent fires, not
        // FullyCompletedEvent, and mood index 0 falls from 60 to 48.
        b.MoodValues()[0] = 60;
        s.Feed(b, s.cake);
        Host.Step();
        Assert.Equal((1, 0), (cat, full));
        Assert.Equal(48, b.MoodValues()[0], 0);
        Assert.Equal(St.Cooldown, t.CurrentState);
        Assert.Equal(1, s.soundManager.Played(s.successClip));
        // With category completion disallowed, feeding cake completes nothing and the task keeps
        // processing.
        t.m_DisallowCategoryComplete = true;
        t.AssignTask(s.cake, 10);
        s.Feed(b, s.cake);
        Host.Run(0.5f);
        Assert.Equal((1, 0), (cat, full));
        Assert.Equal(St.ProcessingTask, t.CurrentState);
        TestKit.NoException();
    }

    [Fact]
    public void Task_ManualModeWaitsInCooldown_LeavingStopsTheTaskAsFailed()
    {
        var (s, b, t) = Bart();
        // Manual mode holds Cooldown for 4 s; turning it off starts a task within 3.1 s.
        t.m_ManualMode = true;
        Host.Run(4);
        Assert.Equal(St.Cooldown, t.CurrentState);
        Assert.False(t.HasActiveTask());
        t.m_ManualMode = false;
        Assert.True(Host.RunUntil(() => t.CurrentState == St.ProcessingTask, 3.1f));
        var item = t.m_TaskedItem;
        // The mood slot is picked by the tasked item's itemCategory cast to int.
        float mood = b.MoodValues()[(int)item.itemCategory];
        // Leaving ends the task as failed: task cleared, mood down 25, fail clip played; 4 s later
        // the state is Paused.
        b.GetComponent<Creature>().SetLeaving(true);
        Host.Step();
        Assert.Null(t.m_TaskedItem);
        Assert.Equal(mood - 25, b.MoodValues()[(int)item.itemCategory], 0);
        Assert.Equal(1, s.soundManager.Played(s.failClip));
        Host.Run(4);
        Assert.Equal(St.Paused, t.CurrentState);
        TestKit.NoException();
    }

    [Fact]
    public void Task_CategoryByWeight_AllWeightsZeroPicksAnyCategory()
    {
        var s = TestKit.Scene();
        s.BuildDispenser(s.ballDispenser);
        // Weights are set on the prefab's CreatureTask before each Spawn batch; Spawn places
        // creature i at -3 + i, 2.
        var w = s.bart.Prefab.GetComponent<CreatureTask>();
        GameObject[] Spawn(int n) => Enumerable.Range(0, n).Select(i => s.New(s.bart, -3 + i, 2)).ToArray();
        // Weight only on the third category: each of the four creatures asks for coffee.
        w.m_CategoryWeight = new float[] { 0, 0, 1 };
        var energy = Spawn(4);
        // All weights zero still yields a task for each of the six, and not all the same item.
        w.m_CategoryWeight = new float[] { 0, 0, 0 };
        var any = Spawn(6);
        Host.Run(3.2f);
        Assert.All(energy, c => Assert.Same(s.coffee, c.GetComponent<CreatureTask>().m_TaskedItem));
        var picked = any.Select(c => c.GetComponent<CreatureTask>().m_TaskedItem).ToList();
        Assert.DoesNotContain(null, picked);
        Assert.True(picked.Distinct().Count() > 1);
        TestKit.NoException();
    }

    // A second matching item in the same physics step meets the task only once.
    [Fact]
    public void Task_TwoMatchingItemsInTheTrigger_CompleteItOnce()
    {
        var (s, b, t) = Bart();
        // Only the first category is weighted here.
        t.m_CategoryWeight = new float[] { 1, 0, 0 };
        int done = 0;
        t.FullyCompletedEvent.AddListener(i => done++);
        // Bananas at 4.5 and 3.5 flank the creature at 4; one more step after the first completion
        // shows the second banana causes none.
        s.Put(s.Buy(s.bananaDispenser), 4.5f, 1);
        s.Put(s.Buy(s.bananaDispenser), 3.5f, 1);
        s.Put(b, 4, 1);
        s.PickUp(b);
        Assert.True(Host.RunUntil(() => done > 0, 3));
        Host.Step();
        Assert.Equal(1, done);
        Assert.Equal(1, s.soundManager.Played(s.successClip));
        TestKit.NoException();
    }

    // ---- score ----
    [Fact]
    public void Score_DrainsWhileArrivingOrLeaving_TaskResultsAddAndSubtract_Clamped()
    {
        var s = TestKit.Scene();
        var b = s.Bart();
        var sc = b.GetComponent<CreatureScore>();
        var t = b.GetComponent<CreatureTask>();
        // Arriving drains the score to about 94 in 3 s; once placed it holds steady for 1 s.
        Host.Run(3);
        Assert.Equal(94, sc.m_Score, 0);
        s.Put(b, 4, 1);
        float score = sc.m_Score;
        Host.Run(1);
        Assert.Equal(score, sc.m_Score);
        t.AssignTask(s.banana, 10);
        s.Feed(b, s.banana);
        Host.Step();
        // A success lifts the score to exactly 100.
        Assert.Equal(100, sc.m_Score);
        t.AssignTask(s.coffee, 0.1f);
        Host.Run(0.2f);
        // A missed 0.1 s task costs 10, from 100 to 90.
        Assert.Equal(90, sc.m_Score, 1);
        t.AssignTask(s.coffee, -1);
        b.GetComponent<Creature>().SetLeaving(true);
        Host.Run(1);
        // Leaving for 1 s with an untimed task lowers it about 12 more, to 78.
        Assert.Equal(78, sc.m_Score, 0);
        sc.m_Score = 1;
        Host.Run(1);
        // From 1 the drain stops at 0.
        Assert.Equal(0, sc.m_Score);
        TestKit.NoException();
    }

    // ---- task icon ----
    [Fact]
    public void TaskIcon_ItemSecondsLeftAndDimFill_ResultSpriteThenHides_FollowsCreature()
    {
        var (s, b, t) = Bart();
        var ui = TestKit.Priv<GameObject>(t, "_taskUI");
        var tu = ui.GetComponent<TaskUI>();
        var img = ui.GetComponent<Image>();
        var dim = ui.transform.GetChild(0).GetComponent<Image>();
        var text = ui.GetComponentInChildren<TMPro.TMP_Text>(true);
        Assert.False(ui.activeSelf);
        t.AssignTask(s.coffee, 15);
        // After 4.5 s of a 15 s task, 10.5 s remain, shown as "10".
        Host.Run(4.5f);
        Assert.True(ui.activeSelf);
        Assert.Same(s.coffee.UISprite, img.sprite);
        Assert.Equal("10", text.text);
        // Fill is the used share of the time: 1 - 10.5/15 = 0.3.
        Assert.Equal(1 - t.m_Timer / 15, dim.fillAmount, 3);
        // The icon keeps one screen offset from the creature, another while it is hovered, and
        // follows the player when it is held.
        TestKit.Near(TestKit.Screen(b, 50), ui.transform.position);
        s.Hover(b);
        Host.Step();
        TestKit.Near(TestKit.Screen(b, 50, -30), ui.transform.position);
        s.PickUp(b);
        TestKit.Near(TestKit.Screen(s.player, 110, -30), ui.transform.position);
        s.Feed(b, s.coffee);
        Host.Step();
        // Success shows the success sprite with zero fill; the icon stays up past 0.9 s and hides
        // by 1.1 s.
        Assert.Same(tu.m_SuccessSprite, img.sprite);
        Assert.Equal(0, dim.fillAmount);
        Host.Run(0.9f);
        Assert.True(ui.activeSelf);
        Host.Run(0.2f);
        Assert.False(ui.activeSelf);
        t.AssignTask(s.ball, 0.5f);
        Host.Run(0.6f);
        // A 0.5 s task missed after 0.6 s shows the failed sprite and hides within the next
        // second.
        Assert.Same(tu.m_FailedSprite, img.sprite);
        Host.Run(1);
        Assert.False(ui.activeSelf);
        TestKit.NoException();
    }

    // The icon's hide after a result leaves a task shown within that second.
    [Fact]
    public void TaskIcon_NextBossDemandShownWithinTheSecond_StaysUp()
    {
        var (s, g, boss) = BossTests.Active();
        var t = g.GetComponent<CreatureTask>();
        var img = TestKit.Priv<GameObject>(t, "_taskUI").GetComponent<Image>();
        Host.Step();
        // Feeding the banana brings the next demand, the ball, within 0.1 s; 1.5 s later its icon
        // is still shown, so the hide after a result does not clear the new task.
        s.Feed(g, s.banana);
        Host.Run(0.1f);
        Assert.Same(s.ball, t.m_TaskedItem);
        Assert.Same(s.ball.UISprite, img.sprite);
        Host.Run(1.5f);
        Assert.True(t.HasActiveTask());
        Assert.Same(s.ball.UISprite, img.sprite);
        TestKit.NoException();
    }
}
