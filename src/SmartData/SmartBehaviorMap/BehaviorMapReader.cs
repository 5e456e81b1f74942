/*
 * Serializable PersonalityMap reference typed by its base over BehaviorMapVar, BehaviorMapConst
 * and BehaviorMapMulti; its sealed GetUnityEventInvoke gives the base the inspector-set _onUpdate
 * event.
 */
using System;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapReader : SmartData.Abstract.SmartDataRefBase<PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapVar, SmartData.SmartBehaviorMap.Data.BehaviorMapConst, SmartData.SmartBehaviorMap.Data.BehaviorMapMulti>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onUpdate;
        protected sealed override Action<PersonalityMap> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}
