/*
 * Writable counterpart of the multi reader: besides the implicit PersonalityMap conversion and the
 * _onUpdate callback, it seals InvokeUnityEvent so the base class raises _onUpdate with a given
 * value directly.
 */
using System;
using UnityEngine;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapMultiWriter : SmartData.Abstract.SmartDataMultiRefWriter<SmartData.SmartBehaviorMap.Data.BehaviorMapMulti, PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onUpdate;
        public static implicit operator PersonalityMap(BehaviorMapMultiWriter r) => r.value;
        protected override Action<PersonalityMap> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(PersonalityMap value) => _onUpdate.Invoke(value);
    }
}
