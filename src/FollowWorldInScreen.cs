/*
 * Keeps a screen-space object over a world target. Each frame, the target's position plus a world
 * offset is projected through the camera cached on enable, and a screen offset is added. The
 * result moves either the assigned pointer object, with a vertical bob added, or this object's own
 * transform. TickFollow is public so a caller can position the object at once.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class FollowWorldInScreen : MonoBehaviour
{
    private Camera _cam;
    [Required]
    public Transform m_Target;

    public Vector3 m_WorldOffset;
    public Vector3 m_ScreenOffset;

    [FoldoutGroup("Pointer")]
    [InfoBox("If this isn't used as a bobbing pointer, it will use transform of current gameobject.")]
    public Transform m_PointerObject;
    [FoldoutGroup("Pointer")]
    public float m_BobAmplitude = 25;
    [FoldoutGroup("Pointer")]
    public float m_BobPeriod = .5f;

    void OnEnable()
    {
        _cam = Camera.main;
    }

    void Update()
    {
        TickFollow();
    }

    public Vector3 BobbingOffset()
    {
        // Half the amplitude scales a sine whose frequency is m_BobPeriod cycles per second. With
        // the defaults (25 and 0.5) the offset swings between -12.5 and +12.5 once every 2
        // seconds.
        float sin = Mathf.Sin(Time.time * 2 * Mathf.PI * m_BobPeriod) * (1f/2f) * m_BobAmplitude;
        
        return new Vector2(0,sin);
    }

    public void TickFollow()
    {
        if (!_cam) return;
        if (!m_Target) return;
        var pos = m_Target.position + m_WorldOffset;

        // Only the pointer object gets the bob; the fallback on this transform is placed without
        // it.
        if (m_PointerObject)
        {
            m_PointerObject.position = _cam.WorldToScreenPoint(pos) + BobbingOffset() + m_ScreenOffset;
        }
        else
        {
            transform.position = _cam.WorldToScreenPoint(pos) + m_ScreenOffset;
        }

    }
}
