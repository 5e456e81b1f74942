/*
 * Shows the split between an event listener and an event dispatcher. On enable, a handler is bound
 * through the listener; on disable, it is switched off. The button only works in play mode and
 * dispatches the pause event, which reaches this handler and any others bound to the same event.
 */
using SmartData.SmartEvent;
using Sigtrap.Relays;
using Sirenix.OdinInspector;
using UnityEngine;


[TypeInfoBox("1. A demo of events using ScriptableObjects. This demo shows how to potentially implement pausing.")]
public class ZalnezoDemoEvents : MonoBehaviour
{
    
    [InfoBox("Can only listen to events")]
    public EventListener m_OnGamePausedListener;
    
    [InfoBox("Can only dispatch and listen to events")]
    public EventDispatcher m_OnGamePausedDispatcher;

    private IRelayBinding m_OnGamePausedBind;

    void OnEnable()
    {
        // Binding each time the component is enabled pairs with the disable in OnDisable below.
        m_OnGamePausedBind = m_OnGamePausedListener.BindListener(Character_OnGamePausedHandler);
    }

    void OnDisable()
    {
        m_OnGamePausedBind.Enable(false);

    }

    
    private void Character_OnGamePausedHandler()
    {
        Debug.Log("Game Paused!");
    }

    [InfoBox("Testing pausing the game")]
    [DisableInEditorMode]
    [Button(ButtonSizes.Gigantic)]
    public void PauseGame()
    {
        // Dispatch reaches every listener bound to this event, including other scripts such as the
        // demo character.
        m_OnGamePausedDispatcher.Dispatch();
    }
}
