/*
 * Mirrors whether the sibling Obj component is held into the m_BuildMode bool writer, subscribing
 * to its held event on enable and unsubscribing on disable.
 */
using System;
using SmartData.SmartBool;
using SmartData.SmartBehaviorMap;
using UnityEngine;

public class BuildModeHammer : MonoBehaviour
{
    public SmartData.SmartBool.BoolWriter m_BuildMode;

    [NonSerialized]
    public Obj m_Obj;

    private void OnEnable()
    {
        m_Obj = GetComponent<Obj>();
        m_Obj.OnHeldEvent.AddListener(OnHeld);
    }
    private void OnDisable()
    {
        m_Obj.OnHeldEvent.RemoveListener(OnHeld);
    }

    private void OnHeld(bool held)
    {
        m_BuildMode.value = held;
    }
}
