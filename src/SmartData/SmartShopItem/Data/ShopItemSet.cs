namespace SmartData.SmartShopItem.Data {

    /// <summary>
    /// Asset holding a list of shop items that objects can add to, remove from and observe.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "SmartData/ShopItem/ShopItem Set", order = 2)]
    public class ShopItemSet : SmartData.Abstract.SmartSet<ShopItem>, SmartData.Interfaces.ISmartSet<ShopItem>, SmartData.Interfaces.ISmartSetWriter<ShopItem>, SmartData.Interfaces.ISmartSetWriter
    {
        /// <summary>
        /// Each explicit member below forwards to the inherited one so interface and direct callers
        /// agree.
        /// </summary>
        int SmartData.Interfaces.ISmartSet<ShopItem>.count { get { return count; } }
        ShopItem SmartData.Interfaces.ISmartSet<ShopItem>.this[int index] { get { return this[index]; } }
        /// <summary>
        /// Relay passes the item and true when added, false when removed.
        /// </summary>
        Sigtrap.Relays.IRelayLink<ShopItem, bool> SmartData.Interfaces.ISmartSet<ShopItem>.relay { get { return relay; } }
        /// <summary>
        /// Parameterless overload for listeners that only need to know the set changed.
        /// </summary>
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<ShopItem>.BindListener(System.Action listener) => BindListener(listener);
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<ShopItem>.BindListener(System.Action<ShopItem, bool> listener) => BindListener(listener);
        ShopItem SmartData.Interfaces.ISmartSetWriter<ShopItem>.this[int index] { get => this[index]; set => this[index] = value; }
        /// <summary>
        /// allowDuplicates decides whether an item already present may be added again; the result
        /// reports whether the set changed.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter<ShopItem>.Add(ShopItem element, bool allowDuplicates) => Add(element, allowDuplicates);
        bool SmartData.Interfaces.ISmartSetWriter<ShopItem>.Remove(ShopItem element) => Remove(element);
        /// <summary>
        /// Non-generic removal by index for callers that do not know the element type.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter.RemoveAt(int index) => RemoveAt(index);
    }
}
