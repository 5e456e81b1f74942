/*
 * Logs each lifecycle callback of a ScriptableObject asset, with the asset's name and the asset as
 * context, so the order in which Unity calls them can be watched in the console.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Zalnezo Debug/Create DemoScriptableObjectLifeTime")]
public class DemoScriptableObjectLifeTime : ScriptableObject
{ 
    public bool m_DisableMessages = false;

    private void OnEnable()
    {
        // Each callback checks this flag first, so one serialized toggle silences all six
        // messages.
        if (m_DisableMessages)
            return;
        
        Debug.Log($"OnEnabled for {name}", this);
    }
    
    private void OnDisable()
    {
        if (m_DisableMessages)
            return;
        
        Debug.Log($"OnDisable for {name}", this);
    }

    private void Awake()
    {
        if (m_DisableMessages)
            return;
        
        Debug.Log($"Awake for {name}", this);
    }

    private void OnDestroy()
    {
        if (m_DisableMessages)
            return;
        
        Debug.Log($"OnDestroy for {name}", this);
    }

    private void Reset()
    {
        if (m_DisableMessages)
            return;
        
        Debug.Log($"Reset for {name}", this);
    }

    private void OnValidate()
    {
        if (m_DisableMessages)
            return;
        
        Debug.Log($"OnValidate for {name}", this);
    }
}
