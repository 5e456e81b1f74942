/*
 * Drives interactions for this object in two ways. By proximity, Start builds a child trigger
 * sphere whose InteractionNearBy reports to nearby handlers, and InteractNearest fires the closest
 * IInteractTrigger inside the same radius. By mouse, raycasts from the main camera send hover,
 * hold and click events to IInteractTrigger components. Hover and hold keep the transform hit last
 * time, so callers must run them every frame for the enter/leave and start/end pairs to line up.
 */
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;


public class Interaction : MonoBehaviour
{
    public float m_InteractSphereRadius;
    public LayerMask m_InteractLayerMask;

    /// <summary>
    /// An overlap query fills at most this many colliders; any beyond ten in range are not seen.
    /// </summary>
    public const int COL_BUF_SIZE = 10;
    private Collider[] _overlapCollidersFrame = new Collider[COL_BUF_SIZE];
    private int _countOverlapCollidersFrame;

    [ShowInInspector]
    [ReadOnly]
    private GameObject _nearBySphere;

    private Vacuum _vacuum;

    [ShowInInspector] private Transform _previousHover;
    [ShowInInspector] private Transform _previousHold;
    [ShowInInspector] private Transform _transform;

    /// <summary>
    /// The sphere copies this object's layer and the interaction radius. The radius is read once
    /// here, so changing it later does not resize the trigger.
    /// </summary>
    private void Start()
    {
        _transform = transform;
        _vacuum = GetComponent<Vacuum>();
        _nearBySphere = new GameObject("Interaction Nearby Sphere");
        _nearBySphere.layer = gameObject.layer;
        _nearBySphere.transform.SetParent(_transform);
        var sphereCollider = _nearBySphere.AddComponent<SphereCollider>();
        sphereCollider.isTrigger = true;
        sphereCollider.radius = m_InteractSphereRadius;

        // The kinematic rigidbody lets the trigger sphere report contacts while it moves with its
        // parent, without being pushed by physics.
        var rigidbody = _nearBySphere.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;

        var nearByScript = _nearBySphere.AddComponent<InteractionNearBy>();
    }

    private void Update()
    {
        // Resets the sphere to its parent's origin every frame, so it stays centred on this
        // object.
        _nearBySphere.transform.localPosition = Vector3.zero;
    }

    public void InteractNearest()
    {
        // Finds candidates around this object, trigger colliders included. This query shares its
        // buffer and count with the gizmo drawing below.
        _countOverlapCollidersFrame = Physics.OverlapSphereNonAlloc(transform.position, m_InteractSphereRadius,
            _overlapCollidersFrame, m_InteractLayerMask, QueryTriggerInteraction.Collide);

        if (_countOverlapCollidersFrame > 0)
        {
            // The buffer is not sorted by distance, so the nearest collider is picked from it.
            var nearest = _overlapCollidersFrame[0];
            for (int i = 1; i < _countOverlapCollidersFrame; i++)
            {
                if (Vector3.Distance(transform.position, _overlapCollidersFrame[i].transform.position) <
                    Vector3.Distance(transform.position, nearest.transform.position))
                    nearest = _overlapCollidersFrame[i];
            }
            // Fires Interact only on the single closest collider; the others in range get nothing.
            // With equal distances, the one earlier in the buffer wins.
            nearest?.GetComponent<IInteractTrigger>().Interact();
        }
    }


    public void InteractMouseHover()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        bool hit = Physics.Raycast(ray, out var hitInfo, 1000f, m_InteractLayerMask,
            QueryTriggerInteraction.Collide);

        // A missed ray leaves hitInfo.transform null, so moving off everything counts as a change.
        // Hover A, then A, then B gives A enter, then A hold, then A leave followed by B enter.
        if (hitInfo.transform != _previousHover)
        {
            if (_previousHover)
            {
                _previousHover.GetComponent<IInteractTrigger>()?.InteractHoverLeave();
            }

            if (hitInfo.transform)
            {
                hitInfo.transform.GetComponent<IInteractTrigger>()?.InteractHoverEnter();
            }
        }
        else if (hitInfo.transform != null)
        {
            hitInfo.transform.GetComponent<IInteractTrigger>()?.InteractHoverHold();
        }

        _previousHover = hitInfo.transform;
    }

    public void InteractMouseHold(bool holding)
    {
        // Releasing the button ends the hold on whatever was held and clears it. The next press
        // then starts fresh with InteractHoldStart.
        if (!holding)
        {
            if (_previousHold != null) _previousHold.GetComponent<IInteractTrigger>()?.InteractHoldEnd();
            _previousHold = null;
            return;
        }

        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        bool hit = Physics.Raycast(ray, out var hitInfo, 1000f, m_InteractLayerMask,
            QueryTriggerInteraction.Collide);

        // Dragging off the held object while the button is still down ends its hold, and starts a
        // hold on whatever is now under the cursor, if anything.
        if (hitInfo.transform != _previousHold)
        {
            if (_previousHold != null)
            {
                _previousHold.GetComponent<IInteractTrigger>()?.InteractHoldEnd();
            }

            if (hitInfo.transform)
            {
                hitInfo.transform.GetComponent<IInteractTrigger>()?.InteractHoldStart();
            }
        }
        else if (hitInfo.transform != null)
        {
            hitInfo.transform.GetComponent<IInteractTrigger>()?.InteractHold();
        }

        _previousHold = hitInfo.transform;
    }

    public void InteractMouseClick()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        bool hit = Physics.Raycast(ray, out var hitInfo, 1000f, m_InteractLayerMask,
            QueryTriggerInteraction.Collide);

        // A click only acts when the ray hits something; objects without an IInteractTrigger are
        // ignored.
        if (hit)
        {
            hitInfo.transform.gameObject.GetComponent<IInteractTrigger>()?.Interact();
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the sphere red when any collider on the mask overlaps it, and white otherwise.
        _countOverlapCollidersFrame = Physics.OverlapSphereNonAlloc(transform.position, m_InteractSphereRadius,
            _overlapCollidersFrame, m_InteractLayerMask, QueryTriggerInteraction.Collide);

        if (_countOverlapCollidersFrame > 0)
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.white;
        }

        Gizmos.DrawWireSphere(transform.position, m_InteractSphereRadius);
    }
}
