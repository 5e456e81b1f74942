namespace SmartData.SmartShopItem.Data {

    /// <summary>
    /// Asset grouping several shop item variables selectable by index.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "SmartData/ShopItem/ShopItem Multi", order = 1)]
    public class ShopItemMulti :  SmartData.Abstract.SmartMulti<ShopItem, SmartData.SmartShopItem.Data.ShopItemVar>, SmartData.Interfaces.ISmartMulti<ShopItemVar>, SmartData.Interfaces.ISmartMultiBindable<System.Action<ShopItem>>, SmartData.Interfaces.ISmartMultiAutoBinder
    {
        /// <summary>
        /// Explicit forward so ISmartMulti callers can fetch the variable at an index.
        /// </summary>
        ShopItemVar SmartData.Interfaces.ISmartMulti<ShopItemVar>.this[int index] { get { return this[index]; } }
        /// <summary>
        /// Binds a listener to one index; callNow runs it at once with the current item.
        /// </summary>
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartMultiBindable<System.Action<ShopItem>>.BindListener(System.Action<ShopItem> listener, int index, bool callNow) => BindListener(listener, index, callNow);
        /// <summary>
        /// Forwards the auto-binding request a reference makes for a given index.
        /// </summary>
        void SmartData.Interfaces.ISmartMultiAutoBinder.RequestCtorAutoBinding(SmartData.Interfaces.ISmartRef r, int index) => RequestCtorAutoBinding(r, index);
    }
}
