/*
 * Serializable reference to a BehaviorMapMulti of PersonalityMap variables; it converts implicitly
 * to its current value and hands the base class the inspector-set _onUpdate event's Invoke.
 */
using System;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapMultiReader : SmartData.Abstract.SmartDataMultiRef<SmartData.SmartBehaviorMap.Data.BehaviorMapMulti, PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onUpdate;
        public static implicit operator PersonalityMap(BehaviorMapMultiReader r) => r.value;
        protected override Action<PersonalityMap> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}
