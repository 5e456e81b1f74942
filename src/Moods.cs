/*
 * Holds three mood values per creature, starting at maxmood and falling by decrement per second
 * unless moods are disabled or the game is paused; at the default 0.5, a full 100 reaches 0 after
 * 200 seconds.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using SmartData.SmartEvent;
using Sigtrap.Relays;
using SmartData.SmartBool;
using SmartData.SmartBool.Data;

public class Moods : MonoBehaviour
{
    /// <summary>
    /// Created in Start, so readers running before it find null.
    /// </summary>
    [NonSerialized]
    [ShowInInspector][DisableInEditorMode]
    public float[] moods;
    public float maxmood = 100;
    public float decrement = 0.5f;

    public BoolVar paused;

    public BoolVar DisableMoods;

    private IRelayBinding m_OnGamePausedBind;

    void OnEnable()
    {
        m_OnGamePausedBind = paused.BindListener(Character_OnGamePausedHandler);
    }

    void OnDisable()
    {
        m_OnGamePausedBind.Enable(false);

    }
    void Character_OnGamePausedHandler()
    {
    }

    void Start()
    {

        moods = new float[3];
        for (int i = 0; i < 3; i++)
        {
            moods[i] = maxmood;
        }
        
    }

    void Update()
    {
        //Cap moods at 100
        for (int i = 0; i < 3; i++)
        {
            // Clamping runs before the decay, so a value can sit slightly below 0 until the next
            // frame.
            if (moods[i] > maxmood)
            {
                moods[i] = maxmood;
            }
            if (moods[i] < 0)
            {
                moods[i] = 0;
            }
        }

        if (DisableMoods.value)
        {
            return;
        }

        if (paused.value)
        {
            return;
        }

        for (int i = 0; i < 3; i++)
            moods[i] -= decrement * Time.deltaTime;
    }



}
