/*
 * A serializable reference that reads a ShopItem from a variable, constant or multi source, with
 * an update event set in the inspector.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartShopItem.Data;
using System;
using UnityEngine.Events;

namespace SmartData.SmartShopItem
{
    [Serializable]
    public class ShopItemReader : SmartDataRefBase<ShopItem,
                                              ShopItemVar,
                                              ShopItemConst,
                                              ShopItemMulti>
    {
        [SerializeField]
        ShopItemVar.ShopItemEvent _onUpdate;

        /// <summary>
        /// Returns the inspector-configured event's Invoke, so raising it reaches listeners wired
        /// in the editor.
        /// </summary>
        protected sealed override Action<ShopItem> GetUnityEventInvoke() { return _onUpdate.Invoke; }
    }
}
