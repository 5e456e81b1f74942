/*
 * Moves this object along +x at one unit per second until a pause event arrives through the bound
 * listener.
 */
using SmartData.SmartEvent;
using Sigtrap.Relays;
using UnityEngine;

public class ZalnezoDemoCharacter : MonoBehaviour
{
    public EventListener m_OnGamePaused;
    
    private IRelayBinding OnGamePausedBinding;
    
    public bool Paused;

    void OnEnable()
    {
        OnGamePausedBinding = m_OnGamePaused.BindListener(OnPaused);
    }

    void OnDisable()
    {
        OnGamePausedBinding.Enable(false);

    }

   

    // Update is called once per frame
    void Update()
    {
        // Moves by Time.deltaTime along x, so speed does not depend on frame rate.
        if(!Paused)
            transform.position = transform.position + new Vector3(1 * Time.deltaTime, 0, 0);
    }

    /// <summary>
    /// Pausing is one way: nothing in this class sets Paused back to false.
    /// </summary>
    void OnPaused()
    {
        Debug.Log("Paused!");
        Paused = true;
    }
}
