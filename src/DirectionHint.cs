/*
 * Each frame, after movement, turns this object to point along the ground toward m_Target and
 * pulses its emission color. When there is no target, the renderer is hidden.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine; 
using Random = UnityEngine.Random;

public class DirectionHint : MonoBehaviour
{
    static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

    [Sirenix.OdinInspector.Required, Sirenix.OdinInspector.SceneObjectsOnly] 
    public Transform m_Target;
    [ColorUsage(true, true)]
    public Color m_PulseColor;
    private Material m_Mat;
    public AnimationCurve m_PulseCurve = new AnimationCurve();

    private Renderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
        m_Mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (m_Target == null)
        {
            _renderer.enabled = false;
            return;
        }
        else
        {
            _renderer.enabled = true;
        }

        var hintDirection = m_Target.position - transform.position;

        // Flattening onto the horizontal plane keeps differences in height from tilting the hint.
        hintDirection = Vector3.ProjectOnPlane(hintDirection, Vector3.up);

        // x is negated to match the Euler yaw below: a target straight along +x gives 180 degrees,
        // and one along +z gives 90.
        var angle = Mathf.Atan2(hintDirection.z, -hintDirection.x);
            
        transform.rotation = Quaternion.Euler(90, angle * Mathf.Rad2Deg, 0);
            
        // Brightness follows the curve over game time.
        m_Mat.SetColor(EmissionColor, m_PulseColor * m_PulseCurve.Evaluate(Time.time));
    }

    private void OnDestroy()
    {
        // The material instance made in Awake belongs to this object alone.
        Destroy(m_Mat);
    }

   
}
