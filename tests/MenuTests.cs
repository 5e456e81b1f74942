// Menu creatures hop and wander; MenuBehavior's target choice.
using System.Linq;
using UnityEngine;
using Xunit;
using A = MenuBehavior.Action;

public class MenuTests
{
    [Fact]
    public void Menu_creatures_hop_and_wander_to_items()
    {
        var s = MenuScene.Build();
        var start = s.Creatures.Select(c => c.transform.position).ToArray();
        var top = new float[4];
        bool moved = false, atItem = false;
        // Each flag is OR-ed over all 600 frames, so one frame with a creature moving, or
        // interacting within 1 unit of an item, is enough.
        for (int f = 0; f < 600; f++)
        {
            Host.Step();
            for (int i = 0; i < 4; i++) top[i] = Mathf.Max(top[i], s.Creatures[i].transform.position.y);
            moved |= s.Creatures.Any(c => MenuScene.ActionOf(c) == A.MoveToTarget);
            atItem |= s.Creatures.Any(c => MenuScene.ActionOf(c) == A.InteractItem
                && s.Items.Any(it => (it.transform.position - c.transform.position).magnitude < 1f));
        }
        // top holds each creature's highest y over the run, so every creature must have risen
        // above 0.8 at least once.
        Assert.All(top, y => Assert.True(y > 0.8f, "hopped"));
        for (int i = 0; i < 4; i++)
        {
            var d = s.Creatures[i].transform.position - start[i];
            // Only the x/z displacement counts, so hopping in place does not pass as wandering.
            Assert.True(new Vector2(d.x, d.z).magnitude > 0.5f, s.Creatures[i].name + " wandered");
        }
        Assert.True(moved && atItem);
        TestKit.NoException();
    }

    static GameObject Target(MenuBehavior c) => TestKit.Priv<GameObject>(c, "target");

    [Fact] // after 10 s of Default the random target may be another creature, never itself
    public void Menu_creature_can_take_another_creature_as_its_target()
    {
        var s = MenuScene.Build();
        bool other = false, self = false;
        for (int f = 0; f < 1000; f++)
        {
            Host.Step();
            other |= s.Creatures.Any(c => Target(c) != null && Target(c) != c.gameObject && Target(c).tag == "Monster");
            self |= s.Creatures.Any(c => Target(c) == c.gameObject);
        }
        Assert.True(other && !self);
        TestKit.NoException();
    }

    [Fact] // no "Object"-tagged item in the scene; a lone creature takes no target
    public void Menu_without_items_creatures_still_take_targets_without_exceptions()
    {
        var s = MenuScene.Build();
        foreach (var it in s.Items) Object.Destroy(it);
        Host.Run(12f);
        TestKit.NoException();
        Assert.Contains(s.Creatures, c => Target(c) != null);
        foreach (var c in s.Creatures.Skip(1)) Object.Destroy(c.gameObject);
        // With no items and no other creature, RunUntil must return false: a lone creature never
        // picks itself within 12 s.
        Assert.False(Host.RunUntil(() => Target(s.Creatures[0]) == s.Creatures[0].gameObject, 12f));
        TestKit.NoException();
    }
}
