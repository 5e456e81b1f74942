using System;
using SmartData.SmartBool;
using SmartData.SmartShopItem;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A shop machine selling one item: interacting builds it (in build mode) and then buys from it.
/// </summary>
public class ShopDispenser : MonoBehaviour, IInteractTrigger
{
    [Serializable]
    public class PurchaseEvent : UnityEvent<ShopItem> { }

    public ShopItem m_Item;
    /// <summary>
    /// Where a purchased item appears; this object when unset.
    /// </summary>
    public Transform m_Outlet;
    public BoolReader m_BuildMode;
    /// <summary>
    /// Written with the item on every purchase.
    /// </summary>
    public ShopItemWriter m_PurchasedItem;

    public bool m_DispenserBuilt;
    public bool m_DisableBuild;
    public bool m_DisablePurchase;

    public PurchaseEvent OnPurchase = new PurchaseEvent();

    bool m_Registered;

    void Awake()
    {
        ShopItemLibrary.RegisterShopItem(m_Item);
        m_Registered = true;
    }

    void OnDestroy()
    {
        // The library is static, so this dispenser's one entry leaves with it.
        if (m_Registered)
        {
            ShopItemLibrary.m_Library[m_Item.itemCategory].Remove(m_Item);
        }
    }

    public void Build()
    {
        m_DispenserBuilt = true;
    }

    public void Interact()
    {
        if (!m_DispenserBuilt)
        {
            if (m_BuildMode.value && !m_DisableBuild)
            {
                Build();
            }
        }
        else if (!m_DisablePurchase)
        {
            Purchase();
        }
    }

    void Purchase()
    {
        Transform outlet = m_Outlet ? m_Outlet : transform;
        Instantiate(m_Item.Prefab, outlet.position, outlet.rotation);
        OnPurchase.Invoke(m_Item);
        m_PurchasedItem.value = m_Item;
    }

    public void InteractHoldStart() { }
    public void InteractHoverEnter() { }
    public void InteractHoverHold() { }
    public void InteractHoverLeave() { }
    public void InteractHold() { }
    public void InteractHoldEnd() { }
}
