/*
 * Sits on the trigger sphere that Interaction creates. It forwards the sphere's trigger enter,
 * stay and exit to each IInteractionNearByHandler on the other collider, passing along the owning
 * interacting object.
 */
using UnityEngine;

public class InteractionNearBy : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        var components = other.GetComponents<IInteractionNearByHandler>();
        foreach (var handler in components)
        {
            // The parent is the object that owns the Interaction. Handlers receive that object,
            // not this sphere.
            handler.OnInteractionEnter(transform.parent.gameObject);
        }
        

    }

    private void OnTriggerExit(Collider other)
    {
        var components = other.GetComponents<IInteractionNearByHandler>();
        foreach (var handler in components)
        {
            handler.OnInteractionExit(transform.parent.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        var components = other.GetComponents<IInteractionNearByHandler>();
        foreach (var handler in components)
        {
            handler.OnInteractionStay(transform.parent.gameObject);
        }
    }

}
