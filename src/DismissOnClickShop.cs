/*
 * Flashes the shop tab's image while this component is enabled and stops the flashing when it is
 * disabled.
 */
using UnityEngine;

public class DismissOnClickShop : MonoBehaviour
{
    public SmartData.SmartGameObject.GameObjectReader m_ShopTab;

    private void OnEnable()
    {
        m_ShopTab.value.GetComponent<FlashImageColor>().StartFlashing();
    }

    private void OnDisable()
    {
        m_ShopTab.value.GetComponent<FlashImageColor>().StopFlashing();
    }
}
