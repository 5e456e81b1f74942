using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An item in the world (tag Object) that the player can vacuum up and throw and creatures eat.
/// </summary>
public class Obj : MonoBehaviour
{
    [Serializable]
    public class HeldEvent : UnityEvent<bool> { }

    public ShopItem item;

    /// <summary>
    /// Raised with the new value whenever IsHeld changes.
    /// </summary>
    public HeldEvent OnHeldEvent = new HeldEvent();

    /// <summary>
    /// 0 until the first release, then the seconds since the last release (0 again while held).
    /// </summary>
    [NonSerialized]
    public float timeSinceLastHeld;

    /// <summary>
    /// Set by Vacuum on a throw; cleared the frame after the item next hits anything but the
    /// player, so whatever it hit still sees it set.
    /// </summary>
    [NonSerialized]
    public bool isJustThrown;

    /// <summary>
    /// Seconds creatures have spent eating this item.
    /// </summary>
    [NonSerialized]
    public float interactTime;

    bool m_IsHeld;
    bool m_Released;
    bool m_Landed;

    public bool IsHeld
    {
        get { return m_IsHeld; }
        set
        {
            if (m_IsHeld == value)
            {
                return;
            }
            m_IsHeld = value;
            timeSinceLastHeld = 0;
            m_Released = !value;
            if (value)
            {
                isJustThrown = false;
            }
            OnHeldEvent.Invoke(value);
        }
    }

    public void IncrementInteractTime(float seconds)
    {
        interactTime += seconds;
    }

    void Update()
    {
        if (m_Released)
        {
            timeSinceLastHeld += Time.deltaTime;
        }
        if (m_Landed)
        {
            isJustThrown = false;
            m_Landed = false;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (isJustThrown && !col.gameObject.CompareTag("Player"))
        {
            m_Landed = true;
        }
    }
}
