using System;
using System.Collections.Generic;
using SmartData.SmartShopItem.Data;
using UnityEngine;

public static class ShopItemLibrary
{

    [NonSerialized] //do not want this library serialized because we wish to rebuild it every time for robustness
    public static readonly Dictionary<ShopItem.Category, List<ShopItem>> m_Library = new Dictionary<ShopItem.Category, List<ShopItem>>();

    /// <summary>
    /// Adds the item under its category, creating the list on first use; registering the same item
    /// twice leaves two entries.
    /// </summary>
    public static void RegisterShopItem(ShopItem item)
    {
        if (!m_Library.ContainsKey(item.itemCategory))
        {
            m_Library[item.itemCategory] = new List<ShopItem>();
        }

        m_Library[item.itemCategory].Add(item);
    }

}
