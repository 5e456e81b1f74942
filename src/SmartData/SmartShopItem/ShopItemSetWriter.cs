/*
 * Routes a shop item set's change notifications into two inspector-assigned UnityEvents, splitting
 * them on the relay's bool: true, meaning the item was added, raises _onAdd, and false, meaning it
 * was removed, raises _onRemove.
 */
using System;
using UnityEngine;

namespace SmartData.SmartShopItem
{
    /// <summary>
    /// Writable reference to a shop item set.
    /// </summary>
    [Serializable]
    public class ShopItemSetWriter : SmartData.Abstract.SmartSetRefWriterBase<ShopItem, SmartData.SmartShopItem.Data.ShopItemSet>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartShopItem.Data.ShopItemVar.ShopItemEvent _onAdd;
        [UnityEngine.SerializeField]
        SmartData.SmartShopItem.Data.ShopItemVar.ShopItemEvent _onRemove;

        /// <summary>
        /// The delegate and the override below test the flag the same way, so an add or remove
        /// reaches the same event whichever path calls it.
        /// </summary>
        protected override Action<ShopItem, bool> GetUnityEventInvoke() => (e, a) => { if (a) { _onAdd.Invoke(e); } else { _onRemove.Invoke(e); } };
        protected sealed override void InvokeUnityEvent(ShopItem value, bool added) { if (added) { _onAdd.Invoke(value); } else { _onRemove.Invoke(value); } }
    }
}
