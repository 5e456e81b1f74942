/*
 * Plays a five-second fade through the _Fade value of the main camera's FocusFadeImageEffect
 * material: one second in, three held, one second out.
 */
using DG.Tweening;
using UnityEngine;

public class ZalnezoDemoFocusCenter : MonoBehaviour
{

    public Sequence m_Sequence;
    public void DemoFocus()
    {
        var effect = Camera.main.GetComponent<FocusFadeImageEffect>();
        // Killing the running sequence first keeps two sequences from tweening _Fade at once.
        if (m_Sequence != null)
        {
            m_Sequence.Kill();
        }

        m_Sequence = DOTween.Sequence();
        // Rises to 0.95 over one second with a bounce, waits 3 seconds, then falls back to 0 over
        // one second.
        m_Sequence.Append(effect.m_PostProcessMat.DOFloat(.95f, "_Fade", 1).SetEase(Ease.OutBounce));
        m_Sequence.AppendInterval(3);
        m_Sequence.Append(effect.m_PostProcessMat.DOFloat(0f, "_Fade", 1).SetEase(Ease.OutExpo));
        m_Sequence.Play();
    }
}
