/*
 * xUnit tests that drive a Unity game scene through the PlayKit and Host helpers. They cover the
 * tutorial's popup chain, the catalogue tab, popup dismissal, day-cycle hints, parent drop-offs,
 * door rules, the highlight pointer and the direction hint. Each test builds a fresh scene, then
 * advances simulated time with Host.Run (seconds) or Host.Step (one frame) before asserting. Most
 * tests finish with TestKit.NoException to fail on any exception logged along the way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Sets the hints conductor's private m_Debugging through reflection, presses Equals, then runs
    /// briefly; the day-cycle test shows dayEnded turning true afterwards. The field is looked up
    /// by name, so renaming it makes GetField return null and this helper throw.
    /// </summary>
    static void EndDayByKey(MainScene s)
    {
        typeof(GameHintsConductor).GetField("m_Debugging", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s.hints, true);
        Host.PressKey(KeyCode.Equals);
        Host.Run(0.04f);
    }

    /// <summary>
    /// SetLeaving must come before CarryToDoor: the door-rules test shows a creature that is not
    /// leaving gets no door handling. The final Step lets the door trigger run.
    /// </summary>
    static void SendHome(MainScene s, GameObject c)
    {
        s.PickUp(c);
        c.GetComponent<Creature>().SetLeaving(true);
        s.CarryToDoor(c);
        Host.Step();
    }

    [Fact]
    public void Tutorial_FirstPickupToParents_PopupsDismissed_StopTutorial()
    {
        var s = PlayKit.Scene();
        var bart = s.activeBart.value;
        var task = bart.GetComponent<CreatureTask>();
        // The first tutorial popup must be parented under popupCenter, which the last assert
        // expects to be empty.
        Assert.Same(s.popupCenter.transform, PlayKit.Popup("WalkPopup").transform.parent);
        Host.Run(1);
        s.WalkTo(bart, 0.7f); Host.Run(1.5f);
        Assert.Null(PlayKit.Popup("WalkPopup"));
        Assert.NotNull(PlayKit.Popup("BartAppearsPopup"));
        s.PickUp(bart); Host.Run(0.5f);
        s.Face(Vector3.zero); s.Throw(); Host.Run(1.5f);
        var img = s.shopTab.GetComponent<Image>();
        string white = Color.white.ToString();
        Assert.NotNull(PlayKit.Popup("CataloguePopup"));
        var seen = new HashSet<string>();
        // Ten frames yielding more than three distinct colours shows the shop tab is animating
        // while CataloguePopup is up.
        for (int i = 0; i < 10; i++) { Host.Step(); seen.Add(img.color.ToString()); }
        Assert.True(seen.Count > 3);
        s.ClickShopTab(); Host.Run(0.5f);
        Assert.Null(PlayKit.Popup("CataloguePopup"));
        // Checking white again after 0.3 s separates a stopped animation from one that merely
        // passed through white.
        Assert.Equal(white, img.color.ToString());
        Host.Run(0.3f);
        Assert.Equal(white, img.color.ToString());
        s.ClickShopTab(); Host.Run(0.5f);
        var item = s.Feed(bart, s.banana);
        // RunUntil waits up to 2 s for the creature's wanted item to clear, meaning the desire was
        // satisfied.
        Host.RunUntil(() => task.m_TaskedItem == null, 2);
        s.ThrowIntoChest(item); Host.Run(0.5f);
        s.BuildDispenser(s.ballDispenser); Host.Run(0.2f);
        item = s.Feed(bart, s.ball);
        Host.RunUntil(() => task.m_TaskedItem == null, 2);
        s.ThrowIntoChest(item); Host.Run(1);
        // Feeds whatever item is currently wanted, falling back to cake when none is set.
        s.Feed(bart, task.m_TaskedItem ?? s.cake);
        Host.RunUntil(() => task.m_TaskedItem == null, 2);
        Host.Run(1.2f);
        Assert.NotNull(PlayKit.Popup("ParentsPopup"));
        // Parents stay disabled while ParentsPopup is shown; carrying the creature to the door
        // then lifts every lock checked below.
        Assert.True(s.disableParents.value);
        s.CarryToDoor(bart); Host.Run(0.5f);
        foreach (var l in new[] { "First", "Second", "Third" }) Assert.Contains($"Log: {l} task finished", Host.Log);
        Assert.False(s.disableParents.value || s.disableInventory.value || s.disablePickingUp.value || s.disableMoods.value
            || s.disableLifedraining.value || s.disableDayCycle.value);
        Assert.True(s.coffeeDispenser.gameObject.activeSelf && !s.coffeeDispenser.m_DisableBuild && !s.ballDispenser.m_DisablePurchase);
        Assert.Null(s.hintTarget.value);
        Assert.Equal(0, s.popupCenter.transform.childCount);
        TestKit.NoException();
    }

    // Stopped between the first and the third task, the first dispenser sells again.
    [Fact]
    public void Tutorial_StoppedAfterFirstTask_FirstDispenserSellsAgain()
    {
        var s = PlayKit.Scene();
        var bart = s.activeBart.value;
        s.WalkTo(bart, 0.7f); s.PickUp(bart); Host.Run(0.5f);
        s.Face(Vector3.zero); s.Throw(); Host.Run(1.5f);
        s.ClickShopTab(); Host.Run(0.5f);
        s.ClickShopTab(); Host.Run(0.5f);
        s.Feed(bart, s.banana);
        // RunUntil returns whether the condition became true before the 2 s limit.
        Assert.True(Host.RunUntil(() => PlayKit.Logged("Log: First task finished"), 2));
        s.tutorial.StopTutorial();
        Assert.NotNull(s.Buy(s.bananaDispenser));
        TestKit.NoException();
    }

    [Fact]
    public void Catalogue_ShopTabToggles_RefusedWhileInventoryLocked()
    {
        var s = PlayKit.Scene(true);
        s.disableInventory.value = true;
        s.ClickShopTab(); Host.Step();
        // With the inventory locked, the click must neither set catalogueOpen nor activate the
        // catalogue object.
        Assert.False(s.gameManager.catalogueOpen || s.catalogue.activeSelf);
        s.disableInventory.value = false;
        s.ClickShopTab(); Host.Step();
        Assert.True(s.gameManager.catalogueOpen && s.catalogue.activeSelf);
        s.ClickShopTab(); Host.Step();
        Assert.False(s.gameManager.catalogueOpen || s.catalogue.activeSelf);
    }

    [Fact]
    public void Popup_DismissedOnEvent_WaitUntilPopupDismissedWaits()
    {
        var s = PlayKit.Scene();
        var popup = PlayKit.Popup("WalkPopup");
        bool done = false;
        // The local coroutine sets done only after WaitUntilPopupDismissed completes. It runs on
        // popupManager so it is ticked with the scene.
        IEnumerator Wait() { yield return new WaitUntilPopupDismissed(popup); done = true; }
        s.popupManager.StartCoroutine(Wait());
        Host.Run(0.2f);
        Assert.False(done);
        s.tutorial.StopTutorial(); Host.Step();
        // Uses == rather than Assert.Null because Unity's == reports a destroyed object as null.
        Assert.True(popup == null);
        Assert.True(done);
        TestKit.NoException();
    }

    [Fact]
    public void Popup_DismissOnPurchasePizza_OnlyItsItem()
    {
        var s = PlayKit.Scene(true);
        var popup = PopupManager.DisplayCenterPopup(s.tutorial.m_FirstDesireBananaPopup);
        // A coffee purchase leaves the banana popup open; only the banana purchase closes it.
        s.Buy(s.coffeeDispenser); Host.Step();
        Assert.True(popup != null);
        s.Buy(s.bananaDispenser); Host.Step();
        Assert.True(popup == null);
        TestKit.NoException();
    }

    [Fact]
    public void DayCycle_StartEndingFinished_HintPopups_DayEndPopupDestroyed()
    {
        var s = PlayKit.Scene(true);
        // The storage hint is shown once as the scene starts.
        Assert.Equal(1, PlayKit.Count("StorageHintPopup"));
        Assert.False(s.gameManager.dayEnded);
        EndDayByKey(s);
        Assert.True(s.gameManager.dayEnded);
        Assert.Equal(1, PlayKit.Count("DayEndPopup"));
        Assert.Equal(0, PlayKit.Count("SecondDayReadyPopup"));
        // Sending the last creature home after day end swaps DayEndPopup for SecondDayReadyPopup,
        // and parents remain disabled.
        SendHome(s, s.activeBart.value);
        Assert.Equal(1, PlayKit.Count("SecondDayReadyPopup"));
        Assert.Equal(0, PlayKit.Count("DayEndPopup"));
        Assert.True(s.disableParents.value);
        TestKit.NoException();
    }

    [Fact]
    public void Hints_OncePerKey_SecondDayShowsNone_DebuggingClearsKeys()
    {
        var s = PlayKit.Scene(true);
        EndDayByKey(s);
        SendHome(s, s.activeBart.value);
        int finished = 0;
        s.gameManager.DayFinishedEvent.AddListener(() => finished++);
        // A 1 s day ends within Run(1.1f), and DayFinishedEvent fires exactly once.
        s.gameManager.m_DayLength = 1;
        s.gameManager.StartDay();
        Host.Run(1.1f);
        Assert.True(s.gameManager.dayEnded);
        Assert.Equal(1, finished);
        // Starting a new day does not repeat the storage hint or the day-end popup.
        Assert.Equal(1, PlayKit.Count("StorageHintPopup"));
        Assert.Equal(0, PlayKit.Count("DayEndPopup"));
        Assert.Equal(1, PlayKit.Count("SecondDayReadyPopup"));
        // Toggling enabled off and on re-runs the component's disable/enable handling; the next
        // StartDay then shows a second StorageHintPopup.
        s.hints.enabled = false; s.hints.enabled = true;
        s.gameManager.StartDay();
        Assert.Equal(2, PlayKit.Count("StorageHintPopup"));
        TestKit.NoException();
    }

    [Fact]
    public void Parents_SpawnGivenType_DropOffUnlessChildInDoorOrDisabled_TakeLeaversHome()
    {
        var s = PlayKit.Scene(true);
        var pm = s.parentManager;
        pm.m_DropOffInterval = 1;
        var bart = s.activeBart.value;
        Assert.Same(s.bart, bart.GetComponent<Creature>().monsterType);
        Assert.True(Vector3.Distance(pm.m_DropOffPoint.position, bart.transform.position) < 0.5f);
        // The active creature starts on the drop-off point, so the door counts as occupied and no
        // new child arrives within 1.5 s despite the 1 s interval.
        Assert.True(pm.ChildInDoor());
        Host.Run(1.5f);
        Assert.Single(s.Creatures());
        // Moving the creature off the point frees the door, and a new child arrives there at once.
        s.PickUp(bart); s.WalkTo(Vector3.zero); s.Drop();
        var kid = s.Creatures().Single(c => c.gameObject != bart);
        Assert.True(kid.isArriving() && pm.ChildInDoor());
        Assert.True(Vector3.Distance(pm.m_DropOffPoint.position, kid.transform.position) < 0.5f);
        s.PickUp(kid.gameObject); s.WalkTo(new Vector3(3, 0, -2)); s.Drop();
        // Once the door is cleared again, disabling parents keeps the count at two through another
        // interval.
        s.disableParents.value = true;
        Host.Run(1.5f);
        Assert.Equal(2, s.Creatures().Length);
        SendHome(s, bart);
        Assert.True(bart == null);
        Assert.Single(s.Creatures());
        TestKit.NoException();
    }

    [Fact]
    public void Creature_DoorRules_NotLeaving_NotDoor_ChildInDoorRefusedThenRetried()
    {
        var s = PlayKit.Scene(true);
        var bart = s.activeBart.value;
        var c = bart.GetComponent<Creature>();
        s.CarryToDoor(bart);
        // A creature not marked leaving gets no door handling at all.
        Assert.False(c.IsDead() || PlayKit.Logged("Log: Door Trigger Entered") || PlayKit.Logged("Log: Trigger not door"));
        s.WalkTo(Vector3.zero); s.Drop();
        s.WalkTo(new Vector3(6, 0, 3)); Host.Run(0.3f);
        c.SetLeaving(true);
        // Spawning a grumpo child occupies the door, so the next carry to the door is refused with
        // a log and no death.
        s.parentManager.Spawn(s.grumpo);
        s.PickUp(bart); Host.Step();
        Assert.True(PlayKit.Logged("Log: Trigger not door"));
        Assert.False(c.IsDead());
        s.CarryToDoor(bart);
        Assert.True(PlayKit.Logged("Log: Parent manager has child in door"));
        Assert.False(c.IsDead());
        var kid = s.Creatures().Single(x => x != c);
        // Moving the child away frees the door, and the retried carry destroys the leaving
        // creature.
        s.PickUp(kid.gameObject); s.WalkTo(Vector3.zero); s.Drop();
        s.CarryToDoor(bart); Host.Step();
        Assert.True(PlayKit.Logged("Log: Door Trigger Entered"));
        Assert.True(bart == null);
        Assert.Same(kid, s.Creatures().Single());
        TestKit.NoException();
    }

    [Fact]
    public void HighlightPointer_FollowsTargetOnScreen_Bobs_ExpiresAfterTime()
    {
        var s = PlayKit.Scene(true);
        var p = HighlightPointer.SpawnPointer(s.pointerPrefab, s.hammer.transform, 2);
        var f = p.GetComponent<FollowWorldInScreen>();
        // Screen-space offset between the pointer and the target's projected position, including
        // the world offset.
        Vector3 Off() => f.m_PointerObject.position - Camera.main.WorldToScreenPoint(s.hammer.transform.position + f.m_WorldOffset);
        Assert.Equal(0, Off().x, 2);
        s.PickUp(s.hammer); s.WalkTo(new Vector3(-4, 0, 2)); Host.Run(0.04f);
        var ys = new List<float>();
        for (int i = 0; i < 50; i++) { Host.Step(); Assert.Equal(0, Off().x, 2); ys.Add(Off().y); }
        // The vertical bob stays within ±12.6 screen units but spans more than 10, proving
        // movement.
        Assert.All(ys, y => Assert.InRange(y, -12.6f, 12.6f));
        Assert.True(ys.Max() - ys.Min() > 10);
        // The pointer was spawned with a lifetime of 2, so by now it has been destroyed.
        Host.Run(1.1f);
        Assert.True(p == null);
        TestKit.NoException();
    }

    [Fact]
    public void DirectionHint_TurnsTowardTarget_Pulses_HiddenWithout()
    {
        var s = PlayKit.Scene();
        var bart = s.activeBart.value.transform;
        var r = s.hint.GetComponent<Renderer>();
        void Points()
        {
            var d = bart.position - s.hint.transform.position; d.y = 0;
            // The hint's -right axis must point at the creature in the horizontal plane; a dot
            // above 0.9998 allows about 1.1 degrees of error.
            Assert.True(Vector3.Dot(-s.hint.transform.right, d.normalized) > 0.9998f);
        }
        Host.Step();
        Assert.True(r.enabled);
        Points();
        s.WalkTo(new Vector3(3, 0, 3)); Host.Step();
        Points();
        var c1 = r.material.GetColor("_EmissionColor").ToString();
        Host.Run(0.3f);
        // The emission colour changing over 0.3 s shows the hint is pulsing.
        Assert.NotEqual(c1, r.material.GetColor("_EmissionColor").ToString());
        s.tutorial.StopTutorial(); Host.Step();
        // Stopping the tutorial hides the hint's renderer.
        Assert.False(r.enabled);
        TestKit.NoException();
    }
}
