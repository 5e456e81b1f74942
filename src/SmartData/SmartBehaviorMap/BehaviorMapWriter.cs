/*
 * Serializable writable PersonalityMap reference, typed over BehaviorMapVar, BehaviorMapConst and
 * BehaviorMapMulti, that fires the inspector-set _onUpdate event through both its sealed callback
 * delegate and sealed InvokeUnityEvent.
 */
using System;
using UnityEngine;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapWriter : SmartData.Abstract.SmartDataRefWriter<PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapVar, SmartData.SmartBehaviorMap.Data.BehaviorMapConst, SmartData.SmartBehaviorMap.Data.BehaviorMapMulti>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onUpdate;

        protected sealed override Action<PersonalityMap> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(PersonalityMap value) => _onUpdate.Invoke(value);

    }
}
