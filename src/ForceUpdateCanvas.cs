/*
 * Rebuilds the assigned layout group's RectTransform as soon as this component is enabled, so
 * sizes are current in that same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceUpdateCanvas : MonoBehaviour
{
    public LayoutGroup m_LayoutGroup;
    void OnEnable()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_LayoutGroup.transform as RectTransform);
    }
}
