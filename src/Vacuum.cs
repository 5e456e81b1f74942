using SmartData.SmartGameObject;
using UnityEngine;

/// <summary>
/// The player's vacuum: pulls the target into a hold in front of the player and throws it.
/// </summary>
public class Vacuum : MonoBehaviour
{
    public GameObject target;

    /// <summary>
    /// Where the held object is carried, from the player.
    /// </summary>
    public Vector3 m_HoldOffset = new Vector3(0, 1, 1.2f);
    /// <summary>
    /// Speed a throw releases the held object with, forward and a little up.
    /// </summary>
    public float m_ThrowSpeed = 8;

    public GameObjectWriter m_PickedUp;
    public GameObjectWriter m_Thrown;

    GameObject m_Held;

    public GameObject held { get { return m_Held; } }

    /// <summary>
    /// Takes the target into the hold, dropping whatever was held before.
    /// </summary>
    public void VacuumUp()
    {
        if (target == null || target == m_Held)
        {
            return;
        }
        if (m_Held)
        {
            Release(Vector3.zero);
        }
        m_Held = target;
        SetHeld(m_Held, true);
        Rigidbody body = m_Held.GetComponent<Rigidbody>();
        if (body)
        {
            body.velocity = Vector3.zero;
            body.isKinematic = true;
        }
        m_Held.transform.position = HoldPosition();
        m_PickedUp.value = m_Held;
    }

    public void Throw()
    {
        if (!m_Held)
        {
            m_Held = null;
            return;
        }
        GameObject thrown = m_Held;
        Release((transform.forward + Vector3.up * 0.25f).normalized * m_ThrowSpeed);
        Obj obj = thrown.GetComponent<Obj>();
        if (obj)
        {
            obj.isJustThrown = true;
        }
        Creature creature = thrown.GetComponent<Creature>();
        if (creature)
        {
            creature.isGrounded = false;
        }
        m_Thrown.value = thrown;
    }

    void LateUpdate()
    {
        if (m_Held)
        {
            m_Held.transform.position = HoldPosition();
        }
    }

    Vector3 HoldPosition()
    {
        return transform.TransformPoint(m_HoldOffset);
    }

    void Release(Vector3 velocity)
    {
        GameObject released = m_Held;
        m_Held = null;
        SetHeld(released, false);
        Rigidbody body = released.GetComponent<Rigidbody>();
        if (body)
        {
            body.isKinematic = false;
            body.velocity = velocity;
        }
    }

    static void SetHeld(GameObject go, bool held)
    {
        Obj obj = go.GetComponent<Obj>();
        if (obj)
        {
            obj.IsHeld = held;
        }
        Creature creature = go.GetComponent<Creature>();
        if (creature)
        {
            creature.isHeld = held;
        }
    }
}
