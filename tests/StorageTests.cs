/*
 * Checks the storage chest through MainScene helpers: thrown shop items are stored and counted per
 * ShopItem, raise events and play a sound, and create display entries. Taking one out empties its
 * count and hands the object to the vacuum. The lid opens while the player is near and closes
 * after they leave. Landed or itemless objects are refused, and TakeOut throws for items not
 * stored.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

public class StorageTests
{
    /// <summary>
    /// Rotation angle from a unit quaternion: 2·acos(|w|) in degrees. Abs treats q and -q alike,
    /// and Min keeps float error above 1 out of acos, which would give NaN. Example: w = 0.8434
    /// gives about 65°.
    /// </summary>
    static float LidDegrees(MainScene s) => 2 * (float)Math.Acos(Math.Min(1, Math.Abs(s.chest.m_LidTransform.localRotation.w))) * Mathf.Rad2Deg;

    // ---- storage chest ----
    [Fact]
    public void Chest_StoresThrownItems_ButtonTakesOneOutIntoVacuum_LidAndUiWhileNear()
    {
        var s = TestKit.Scene();
        var chest = s.chest;
        var buttons = s.storageDisplayParent.transform;
        int stored = 0, taken = 0, global = 0;
        chest.OnStored.AddListener(i => stored++);
        chest.OnTakenOut.AddListener(o => taken++);
        s.itemStored.relay.AddListener(() => global++);
        foreach (var d in new[] { s.bananaDispenser, s.bananaDispenser, s.coffeeDispenser })
        {
            var item = s.Buy(d);
            s.ThrowIntoChest(item);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not detect.
            Assert.True(item == null);
        }
        Assert.Equal(2, chest.m_StoredItems[s.banana]);
        Assert.Equal(1, chest.m_StoredItems[s.coffee]);
        Assert.Equal((3, 3), (stored, global));
        Assert.Equal(3, s.soundManager.Played(s.storageClip));
        // Three entries for three stored items, coffee last; taking it out leaves two entries
        // while its key stays in m_StoredItems with count 0.
        Assert.Equal(3, buttons.childCount);
        Assert.Equal("Coffee", buttons.GetChild(2).GetComponent<StorageItemDisplay>().m_NameField.text);
        // Carriage returns are stripped so the check does not depend on line endings.
        Assert.Equal("boredom +5\nenergy +20\n", buttons.GetChild(2).GetComponent<StorageItemDisplay>().m_Effects.text.Replace("\r", ""));
        Assert.False(s.storageUI.activeSelf);
        Assert.Equal(0, LidDegrees(s), 1);
        // Takes out the entry at index 2, the coffee, which also requires the player to be near
        // enough to show the UI.
        var held = s.TakeOutOfChest(2);
        Assert.True(s.storageUI.activeSelf);
        Assert.Equal(s.coffee, held.GetComponent<Obj>().item);
        Assert.Equal(0, chest.m_StoredItems[s.coffee]);
        Assert.Equal(2, buttons.childCount);
        Assert.Equal(1, taken);
        Host.Run(1);
        // After 1 s near the chest the lid stands at 60 to 70 degrees; 1 s after walking away it
        // is under 10.
        Assert.InRange(LidDegrees(s), 60, 70);
        s.WalkTo(new Vector3(0, 0, 0));
        Host.Run(1);
        Assert.False(s.storageUI.activeSelf);
        Assert.InRange(LidDegrees(s), 0, 10);
        TestKit.NoException();
    }

    // ---- storage chest rules ----
    [Fact]
    public void Chest_LandedOrItemlessObjectsAreNotStored_TakingOutWhatIsNotStoredThrows()
    {
        var s = TestKit.Scene();
        var chest = s.chest;
        chest.m_Debug = true;
        var banana = s.Buy(s.bananaDispenser);
        s.PickUp(banana);
        // Thrown from 7.6 units away, the banana lands in a collision instead of being stored.
        s.WalkTo(chest.gameObject, 7.6f);
        s.Throw();
        Host.Run(1);
        Assert.Contains("Log: Collision Enter", Host.Log);
        // The hammer has no ShopItem, so it is logged and refused.
        s.ThrowIntoChest(s.hammer);
        Assert.Contains("Log: Missing Shop Item in Obj Component", Host.Log);
        Assert.True(banana != null && s.hammer != null);
        Assert.Empty(chest.m_StoredItems);
        Assert.Equal(0, s.storageDisplayParent.transform.childCount);
        // xUnit's Throws<Exception> requires exactly Exception; a ball never stored and a banana
        // whose count is back to 0 both throw.
        Assert.Throws<Exception>(() => chest.TakeOut(s.ball));
        s.ThrowIntoChest(banana);
        s.TakeOutOfChest();
        Assert.Throws<Exception>(() => chest.TakeOut(s.banana));
        TestKit.NoException();
    }
}
