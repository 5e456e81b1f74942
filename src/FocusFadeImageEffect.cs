/*
 * Runs the camera image through a material's shader, also in edit mode. It turns itself off when
 * no material is set, so the blit below never runs without one.
 */
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode]
public class FocusFadeImageEffect : MonoBehaviour
{

    [FormerlySerializedAs("PostProcessMat")] 
    public Material m_PostProcessMat;

    void OnEnable()
    {
        // Without a material there is nothing to blit with, so the component disables itself.
        if (m_PostProcessMat == null) {
            enabled = false;
        }
        else {
            m_PostProcessMat.mainTexture = m_PostProcessMat.mainTexture;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, m_PostProcessMat);  // Apply shader. Pass in the source sprite and destination
    }
}
