/*
 * Adds a component-menu entry that binds ShopItem sets to the generic set-writing component
 * through ShopItemSetWriter.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartShopItem;
using SmartData.SmartShopItem.Data;

namespace SmartData.SmartShopItem.Components
{
    [AddComponentMenu("SmartData/ShopItem/Write Smart ShopItem Set", 3)]
    public class WriteSmartShopItemSet : WriteSetBase<ShopItem,
                                      ShopItemSetWriter>
    {
    }
}
