/*
 * Serializable reference to a BehaviorMapSet that reports element changes through inspector-set
 * add and remove events and exposes the set through ISmartSet. The explicit interface members
 * forward count, indexer, relay and both BindListener overloads to the base members of the same
 * names.
 */
using System;

namespace SmartData.SmartBehaviorMap
{
    [Serializable]
    public class BehaviorMapSetReader : SmartData.Abstract.SmartSetRefBase<PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapSet>, SmartData.Interfaces.ISmartSet<PersonalityMap>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onAdd;
        [UnityEngine.SerializeField]
        SmartData.SmartBehaviorMap.Data.BehaviorMapVar.BehaviorMapEvent _onRemove;

        /// <summary>
        /// The bool picks the event: true fires _onAdd with the element, false fires _onRemove, so
        /// (map, false) invokes only _onRemove.
        /// </summary>
        protected override Action<PersonalityMap, bool> GetUnityEventInvoke() => (e, a) => { if (a) { _onAdd.Invoke(e); } else { _onRemove.Invoke(e); } };

        int SmartData.Interfaces.ISmartSet<PersonalityMap>.count { get { return count; } }
        PersonalityMap SmartData.Interfaces.ISmartSet<PersonalityMap>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayLink<PersonalityMap, bool> SmartData.Interfaces.ISmartSet<PersonalityMap>.relay { get { return relay; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<PersonalityMap>.BindListener(System.Action listener) => BindListener(listener);
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<PersonalityMap>.BindListener(System.Action<PersonalityMap, bool> listener) => BindListener(listener);
    }
}
