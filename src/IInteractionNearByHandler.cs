using UnityEngine;

/// <summary>
/// Told by InteractionNearBy when the player's nearby sphere enters, stays at or leaves it.
/// </summary>
public interface IInteractionNearByHandler
{
    void OnInteractionEnter(GameObject interactor);
    void OnInteractionStay(GameObject interactor);
    void OnInteractionExit(GameObject interactor);
}
