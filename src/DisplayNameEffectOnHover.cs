/*
 * Turns the info object on while the pointer hovers this element and off when it leaves.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

public class DisplayNameEffectOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Required]
    public GameObject m_InfoGameObject;

    void OnEnable()
    {
        // Hidden again on each enable, even if it was disabled mid-hover.
        m_InfoGameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_InfoGameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_InfoGameObject.SetActive(false);
    }
}
