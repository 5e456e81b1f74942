/*
 * Adds a component-menu entry that binds ShopItem data to the generic smart write component
 * through ShopItemWriter.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartShopItem;
using SmartData.SmartShopItem.Data;

namespace SmartData.SmartShopItem.Components
{
    [AddComponentMenu("SmartData/ShopItem/Write Smart ShopItem", 1)]
    public class WriteSmartShopItem : WriteSmartBase<ShopItem, 
                                      ShopItemWriter>
    {
    }
}
