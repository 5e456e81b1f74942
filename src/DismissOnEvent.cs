/*
 * Dismisses the Popup on this object when the configured event fires. The listener is bound on
 * enable, and its binding is switched off on disable.
 */
using UnityEngine;
using SmartData;
using SmartData.Interfaces;
using SmartData.SmartEvent;
using SmartData.SmartEvent.Data;
using SmartData.SmartCreature.Data;
using Sigtrap.Relays;

public class DismissOnEvent : MonoBehaviour
{
    public EventListener OnEvent;

    private IRelayBinding m_EventBinding;
    
    private void OnEnable()
    {
        m_EventBinding = OnEvent.BindListener(OnEventTriggered);
    }

    private void OnDisable()
    {
        m_EventBinding.Enable(false);
    }

    void OnEventTriggered()
    {
        GetComponent<Popup>().Dismiss();
    }
}
