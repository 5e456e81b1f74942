// Stand-in for Unity's UnityEngine.UI API (Graphic, Image, Button, layout groups), written from
// what the game's scripts call, not from Unity's sources. Nothing is drawn; each keeps what is set
// on it (Host.Screen prints it).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }
    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour { public bool interactable = true; }

    /// <summary>A left click (IPointerClickHandler, e.g. from Host.Click) invokes onClick while interactable and active.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && interactable && isActiveAndEnabled) m_OnClick.Invoke();
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class LayoutRebuilder
    {
        /// <summary>Nothing is laid out in the stand-in; this only counts the calls.</summary>
        public static int RebuildCount;
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { RebuildCount++; }
    }
}
