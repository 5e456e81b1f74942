namespace SmartData.SmartShopItem.Data {

    /// <summary>
    /// Read-only asset holding a fixed shop item.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "SmartData/ShopItem/ShopItem Const", order = 3)]
    public class ShopItemConst : SmartData.Abstract.SmartConst<ShopItem>, SmartData.Interfaces.ISmartData<ShopItem>
    {
        /// <summary>
        /// Exposes the inherited value through ISmartData for interface-typed callers.
        /// </summary>
        ShopItem SmartData.Interfaces.ISmartData<ShopItem>.value { get { return value; } }
    }
}
