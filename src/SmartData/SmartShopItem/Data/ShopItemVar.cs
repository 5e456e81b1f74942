/*
 * A creatable asset type holding a ShopItem smart variable, together with a serializable event
 * type carrying a ShopItem.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using SmartData.Abstract;
using SmartData.Interfaces;

namespace SmartData.SmartShopItem.Data
{
    [CreateAssetMenu(menuName = "SmartData/ShopItem/ShopItem Variable", order = 0)]
    public class ShopItemVar : SmartVar<ShopItem>,
                                       ISmartVar<ShopItem>
    {
        /// <summary>
        /// This is a concrete non-generic subclass so Unity can serialize the event in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class ShopItemEvent : UnityEvent<ShopItem> { }
    }
}
