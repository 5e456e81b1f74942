/*
 * Serializable reference to a CreatureMulti of Creature variables; it converts implicitly to its
 * current Creature and gives the base the inspector-set _onUpdate event.
 */
using System;

namespace SmartData.SmartCreature
{
    [Serializable]
    public class CreatureMultiReader : SmartData.Abstract.SmartDataMultiRef<SmartData.SmartCreature.Data.CreatureMulti, Creature, SmartData.SmartCreature.Data.CreatureVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCreature.Data.CreatureVar.CreatureEvent _onUpdate;
        public static implicit operator Creature(CreatureMultiReader r) => r.value;
        protected override Action<Creature> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}
