/*
 * Writable reference to a BehaviorMapSet that reports changes through inspector-set _onAdd and
 * _onRemove events. Both the GetUnityEventInvoke delegate and the sealed InvokeUnityEvent route by
 * the added flag, true to _onAdd, false to _onRemove.
 */
using System;
using UnityEngine;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapSetWriter : SmartData.Abstract.SmartSetRefWriterBase<PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapSet>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onAdd;
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onRemove;

        protected override Action<PersonalityMap, bool> GetUnityEventInvoke() => (e, a) => { if (a) { _onAdd.Invoke(e); } else { _onRemove.Invoke(e); } };
        protected sealed override void InvokeUnityEvent(PersonalityMap value, bool added) { if (added) { _onAdd.Invoke(value); } else { _onRemove.Invoke(value); } }
    }
}
