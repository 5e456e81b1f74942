/*
 * Dismisses this object's Popup once the purchase relay reports m_TargetShopItem, ignoring any
 * other purchased item. It listens only while enabled.
 */
using Sigtrap.Relays;
using SmartData.SmartShopItem;
using UnityEngine;

public class DismissOnPurchasePizza : MonoBehaviour
{
    public ShopItemReader m_OnPurchasedPizza;
    private IRelayBinding binding;

    public ShopItem m_TargetShopItem = null;
    
    private void OnEnable()
    {
        binding = m_OnPurchasedPizza.relay.BindListener(OnPurchased, false);
    }

    private void OnDisable()
    {
        binding.Enable(false);
    }

    void OnPurchased(ShopItem obj)
    {
        if (obj == m_TargetShopItem)
        {
            GetComponent<Popup>().Dismiss();
        }
    }
}
