/*
 * Writable reference into a CreatureMulti that converts implicitly to its current Creature and
 * fires the inspector-set _onUpdate event through its callback delegate and the sealed
 * InvokeUnityEvent.
 */
using System;
using UnityEngine;

namespace SmartData.SmartCreature
{
    [Serializable]
    public class CreatureMultiWriter : SmartData.Abstract.SmartDataMultiRefWriter<SmartData.SmartCreature.Data.CreatureMulti, Creature, SmartData.SmartCreature.Data.CreatureVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCreature.Data.CreatureVar.CreatureEvent _onUpdate;
        public static implicit operator Creature(CreatureMultiWriter r) => r.value;
        protected override Action<Creature> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(Creature value) => _onUpdate.Invoke(value);
    }
}
