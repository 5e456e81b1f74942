/// <summary>
/// Receives the player's interactions: interact, mouse hover and mouse hold (see Interaction).
/// </summary>
public interface IInteractTrigger
{
    void Interact();
    void InteractHoverEnter();
    void InteractHoverHold();
    void InteractHoverLeave();
    void InteractHoldStart();
    void InteractHold();
    void InteractHoldEnd();
}
