/*
 * Receives pointer clicks through Unity's event system and invokes the UnityEvent for the pressed
 * button: left to OnClick, right to OnRightClick, middle to OnMiddleClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClickableObject : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnClick;
    public UnityEvent OnRightClick;
    public UnityEvent OnMiddleClick;

    /// <summary>
    /// Called only when a raycaster in the scene hits this object.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                OnClick.Invoke();
                break;
            case PointerEventData.InputButton.Right :
                OnRightClick.Invoke();
                break;
            case PointerEventData.InputButton.Middle:
                OnMiddleClick.Invoke();
                break;
        }
    }
}
