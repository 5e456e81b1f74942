/*
 * A serializable writer reference for ShopItem data over variable, constant or multi sources,
 * raising an update event configured in the inspector.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartShopItem.Data;
using System;
using UnityEngine.Events;

namespace SmartData.SmartShopItem
{
    [Serializable]
    public class ShopItemWriter : SmartDataRefWriter<ShopItem,
                                         ShopItemVar,
                                         ShopItemConst,
                                         ShopItemMulti>
    {
        [SerializeField]
        ShopItemVar.ShopItemEvent _onUpdate;

        /// <summary>
        /// Both overrides route to the same _onUpdate event, so direct invokes and delegate invokes
        /// reach the same listeners.
        /// </summary>
        protected sealed override void InvokeUnityEvent(ShopItem value) { _onUpdate.Invoke(value); }
        protected sealed override Action<ShopItem> GetUnityEventInvoke() { return _onUpdate.Invoke; }
    }
}
