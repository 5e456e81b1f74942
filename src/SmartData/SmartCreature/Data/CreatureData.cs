/*
 * Declares the SmartData types for Creature: a variable asset with a reference reader and writer,
 * a set asset with its own reader and writer, and the components that expose them in the
 * inspector. Each class only fills the generic bases with Creature types and wires in serialized
 * UnityEvents. This lets inspector listeners hear value changes and set additions or removals.
 */
using System;
using SmartData;
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartCreature;
using SmartData.SmartCreature.Data;
using SmartData.SmartCreature.Components;
using UnityEngine;
using Sigtrap.Relays;

namespace SmartData.SmartCreature.Data {

    [CreateAssetMenu (menuName = "SmartData/Creature/Creature Variable", order = 0)]
    public class CreatureVar : SmartVar<Creature> {

        /// <summary>
        /// Marked Serializable so this generic UnityEvent can be edited in the inspector as a field
        /// of the classes below.
        /// </summary>
        [Serializable]
        public class CreatureEvent : UnityEngine.Events.UnityEvent<Creature> {}
    }
}

namespace SmartData.SmartCreature {

    [Serializable]
    public class CreatureWriter : SmartDataRefWriter<
        Creature,
        CreatureVar,
        CreatureConst,
        CreatureMulti
    > {
        [SerializeField]
        private CreatureVar.CreatureEvent _onUpdate;

        /// <summary>
        /// Both overrides route updates to the serialized _onUpdate event. The first hands out its
        /// Invoke as a delegate, and the second calls it with the value.
        /// </summary>
        protected sealed override Action<Creature> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(Creature value) => _onUpdate.Invoke(value);
    }

    [Serializable]
    public class CreatureReader : SmartDataRefBase<
        Creature,
        CreatureVar,
        CreatureConst,
        CreatureMulti
    > {
        [SerializeField]
        private CreatureVar.CreatureEvent _onUpdate;

        protected sealed override Action<Creature> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}

namespace SmartData.SmartCreature.Data {

    [CreateAssetMenu (menuName = "SmartData/Creature/Creature Set", order = 2)]
    public class CreatureSet : SmartSet<Creature>{ }
}

namespace SmartData.SmartCreature 
{
    [System.Serializable]
    public class CreatureSetWriter : SmartSetRefWriterBase<
        Creature,
        SmartCreature.Data.CreatureSet
    > {
        [SerializeField]
        private CreatureVar.CreatureEvent _onAdd;
        [SerializeField]
        private CreatureVar.CreatureEvent _onRemove;

        protected override Action<Creature, bool> GetUnityEventInvoke() { 
            // The bool chooses the event: true sends the creature to _onAdd, false sends it to
            // _onRemove.
            return delegate (Creature e, bool a) {
                if (a) {
                    _onAdd.Invoke (e);
                } else {
                    _onRemove.Invoke (e);
                }
            };
        }

        /// <summary>
        /// Same routing as the delegate above, but called directly with the value and the added
        /// flag.
        /// </summary>
        protected sealed override void InvokeUnityEvent(Creature value, bool added) {
            if (added) {
                _onAdd.Invoke(value);
            } else {
                _onRemove.Invoke(value);
            }
        }
    }

    [System.Serializable]
    public class CreatureSetReader : SmartSetRefBase<
        Creature,
        SmartCreature.Data.CreatureSet
    > {
        [SerializeField]
        private CreatureVar.CreatureEvent _onAdd;
        [SerializeField]
        private CreatureVar.CreatureEvent _onRemove;

        /// <summary>
        /// The reader's delegate uses the same rule as the writer's.
        /// </summary>
        protected override Action<Creature, bool> GetUnityEventInvoke() { 
            return delegate (Creature e, bool a) {
                if (a) {
                    _onAdd.Invoke (e);
                } else {
                    _onRemove.Invoke (e);
                }
            };
        }
    }
}

namespace SmartData.SmartCreature.Components 
{
    /// <summary>
    /// The order numbers list each reader before its writer, with the single-value components
    /// before the set components.
    /// </summary>
    [AddComponentMenu ("SmartData/Creature/Write Smart Creature", 1)]
    public class WriteSmartCreature : WriteSmartBase<Creature, CreatureWriter>
    {}

    [AddComponentMenu ("SmartData/Creature/Read Smart Creature", 0)]
    public class ReadSmartCreature : ReadSmartBase<CreatureReader>
    { }

    [AddComponentMenu ("SmartData/Creature/Write Smart Creature Set", 3)]
    public class WriteSmartCreatureSet : WriteSetBase<Creature, CreatureSetWriter>
    { }

    [AddComponentMenu ("SmartData/Creature/Read Smart Creature Set", 2)]
    public class ReadSmartCreatureSet : ReadSmartBase<CreatureSetReader>
    { }
}
