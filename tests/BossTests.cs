using System.Linq;
using UnityEngine;
using Xunit;
using A = Behavior.Action;

public class BossTests
{
    /// <summary>The Boss taken in at (x, z), ball dispenser built; waits until it turns Active.</summary>
    internal static (MainScene, GameObject, Boss) Active(float x = 4, float z = 1)
    {
        var s = TestKit.Scene();
        s.BuildDispenser(s.ballDispenser);
        var g = s.New(s.boss, x, z);
        var boss = g.GetComponent<Boss>();
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Active, 8));
        return (s, g, boss);
    }

    static int Scored(int points) => Host.Log.Count(l => l == $"Log: Scored {points}");

    // ---- the Boss ----
    [Fact]
    public void Boss_TurnsActiveWhenBored_DemandsEachCategoryInTurn_ScoresAndReverts()
    {
        var s = TestKit.Scene();
        s.BuildDispenser(s.ballDispenser);
        var g = s.New(s.boss, 4, 1);
        var boss = g.GetComponent<Boss>();
        var t = g.GetComponent<CreatureTask>();
        var body = g.GetComponentInChildren<Renderer>().material;
        Host.Run(2);
        Assert.Equal(BossMood.Start, boss.mood);
        Assert.True(g.MoodValues()[1] < 90 && g.MoodValues()[0] > 98);
        Assert.False(t.HasActiveTask());
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Active, 6));
        Assert.Equal(Color.red, body.color);
        Assert.Equal(Vector3.one, g.transform.localScale);
        Host.Step();
        var demands = new[] { s.banana, s.ball, s.coffee };
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(demands[i], t.m_TaskedItem);
            Assert.All(Enumerable.Range(i, 3 - i), m => Assert.True(g.MoodValues()[m] < 5));
            s.Feed(g, demands[i]);
            Host.Run(0.1f);
            Assert.InRange(g.MoodValues()[i], 98, 100.5f);
            Assert.Equal(1, Scored(10 * (i + 1)));
        }
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Done, 0.5f));
        Assert.Equal(Color.white, body.color);
        Assert.Equal(Vector3.one * 0.5f, g.transform.localScale);
        TestKit.NoException();
    }

    // ---- the Boss's rules: demand cycle and scoring order ----
    [Fact]
    public void Boss_FailedDemandComesBackAfterTheOthers_PointsGoByCompletionOrder()
    {
        var (s, g, boss) = Active();
        var t = g.GetComponent<CreatureTask>();
        Host.Step();
        Assert.Same(s.banana, t.m_TaskedItem);
        Assert.True(Host.RunUntil(() => t.m_TaskedItem == s.ball, 15.2f));
        Assert.Equal(0, Scored(10));
        s.Feed(g, s.ball);
        Host.Run(0.1f);
        Assert.Equal(1, Scored(10));
        Assert.Same(s.coffee, t.m_TaskedItem);
        s.Feed(g, s.coffee);
        Host.Run(0.1f);
        Assert.Equal(1, Scored(20));
        Assert.Same(s.banana, t.m_TaskedItem);
        Assert.Equal(BossMood.Active, boss.mood);
        s.Feed(g, s.banana);
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Done, 0.5f));
        Assert.Equal(1, Scored(30));
        TestKit.NoException();
    }

    // With every demand met, waiting for the moods reads no demand from the empty list.
    [Fact]
    public void Boss_AllDemandsMetButMoodLow_WaitsWithoutDemandUntilMoodsRecover()
    {
        var (s, g, boss) = Active();
        var t = g.GetComponent<CreatureTask>();
        Host.Step();
        s.Feed(g, s.banana);
        Host.Run(0.1f);
        s.Feed(g, s.ball);
        Host.Run(0.1f);
        g.MoodValues()[0] = 40;
        s.Feed(g, s.coffee);
        Host.Run(1);
        Assert.Equal(BossMood.Active, boss.mood);
        Assert.Null(t.m_TaskedItem);
        TestKit.NoException();
        g.MoodValues()[0] = 95;
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Done, 0.1f));
    }

    // Reverting with demands left assigns no next demand (which would then fail).
    [Fact]
    public void Boss_MoodsRecoverWithDemandsLeft_RevertsWithoutANewDemand()
    {
        var (s, g, boss) = Active();
        var t = g.GetComponent<CreatureTask>();
        Host.Step();
        g.MoodValues()[1] = g.MoodValues()[2] = 95;
        s.Feed(g, s.banana);
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Done, 0.5f));
        Host.Run(0.5f);
        Assert.Null(t.m_TaskedItem);
        TestKit.NoException();
    }

    // An active Boss with no item in the scene goes on deciding without throwing.
    [Fact]
    public void Boss_ActiveWithNoItemInTheScene_KeepsDeciding()
    {
        var (s, g, boss) = Active();
        Host.Run(1);
        Assert.Equal(A.MoveToTarget, g.Act());
        TestKit.NoException();
    }

    /// <summary>The Boss taken in beside Bart: it meets him until it turns Active.</summary>
    static (MainScene, GameObject, Boss) ActiveMeetingBart()
    {
        var s = TestKit.Scene();
        s.disableLifedraining.value = true;
        var g = s.New(s.boss, 4, 1);
        s.Put(s.Bart(), 4.9f, 1);
        var boss = g.GetComponent<Boss>();
        Assert.True(Host.RunUntil(() => g.Act() == A.InteractCreature, 1));
        Assert.True(Host.RunUntil(() => boss.mood == BossMood.Active, 8));
        return (s, g, boss);
    }

    // The Boss branch retargets a target kept from before the Boss turned (no Obj) and a held one.
    [Fact]
    public void Boss_TurnsActiveWhileMeetingACreature_ChasesAnItemInstead()
    {
        var (s, g, boss) = ActiveMeetingBart();
        Host.Run(0.5f);
        var banana = s.Buy(s.bananaDispenser);
        Host.Run(0.2f);
        Assert.Same(banana, TestKit.Priv<GameObject>(g.GetComponent<Behavior>(), "target"));
        s.vacuum.target = banana;
        s.vacuum.VacuumUp();
        Assert.True(TestKit.Finishes(0.5f));
        TestKit.NoException();
    }

    // Behave_InteractItem: on the tick it switches to eating, the Boss's target is still the creature.
    [Fact]
    public void Boss_ItemDroppedOnItWhileItMeetsACreature_EatsWithoutThrowing()
    {
        var (s, g, boss) = ActiveMeetingBart();
        Host.Run(0.5f);
        s.Feed(g, s.banana);
        Assert.True(Host.RunUntil(() => g.Act() == A.InteractItem, 0.5f));
        Host.Run(0.5f);
        Assert.True(g.MoodValues()[2] > 1);
        TestKit.NoException();
    }
}
