using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class FlashImageColor : MonoBehaviour
{
    public Color m_Color1;
    public Color m_Color2;
    public float m_Period = 0.5f;
    [ShowInInspector, HideInEditorMode]
    private Color m_OriginalColor = new Color();
    private Sequence m_Sequence;

    [Button, DisableInEditorMode]
    public void StartFlashing()
    {
        var image = GetComponent<Image>();
        // The starting color is stored here so StopFlashing can tween back to it; a start while
        // already flashing keeps it and replaces the running loop.
        if (m_Sequence == null || !m_Sequence.IsActive())
            m_OriginalColor = image.color;
        m_Sequence?.Kill();
        
        image.color = m_Color2;
        
        m_Sequence = DOTween.Sequence();
        m_Sequence.Append(image.DOColor(m_Color1, m_Period / 3));
        m_Sequence.Append(image.DOColor(m_Color2, m_Period / 3));
        m_Sequence.SetLoops(-1, LoopType.Restart);
        m_Sequence.Play();
    }

    [Button, DisableInEditorMode]
    public void StopFlashing()
    {
        // The sequence is killed first, so the fade back is not overwritten by the looping tweens.
        m_Sequence.Kill();

        var image = GetComponent<Image>();
        image.DOColor(m_OriginalColor, m_Period / 3);
    }
}
