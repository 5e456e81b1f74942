/*
 * Asset holding an indexed collection of PersonalityMap elements, made from the asset menu. Each
 * explicit interface member forwards to the base SmartSet member of the same name, so readers get
 * count, indexed access, the change relay and listener binding, and writers also get indexed
 * assignment, Add, Remove and RemoveAt.
 */
namespace SmartData.SmartBehaviorMap.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/BehaviorMap/BehaviorMap Set", order = 2)]
    public class BehaviorMapSet : SmartData.Abstract.SmartSet<PersonalityMap>, SmartData.Interfaces.ISmartSet<PersonalityMap>, SmartData.Interfaces.ISmartSetWriter<PersonalityMap>, SmartData.Interfaces.ISmartSetWriter
    {
        int SmartData.Interfaces.ISmartSet<PersonalityMap>.count { get { return count; } }
        PersonalityMap SmartData.Interfaces.ISmartSet<PersonalityMap>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayLink<PersonalityMap, bool> SmartData.Interfaces.ISmartSet<PersonalityMap>.relay { get { return relay; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<PersonalityMap>.BindListener(System.Action listener) => BindListener(listener);
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<PersonalityMap>.BindListener(System.Action<PersonalityMap, bool> listener) => BindListener(listener);
        PersonalityMap SmartData.Interfaces.ISmartSetWriter<PersonalityMap>.this[int index] { get => this[index]; set => this[index] = value; }
        /// <summary>
        /// The returned bool and the handling of allowDuplicates come straight from the base Add.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter<PersonalityMap>.Add(PersonalityMap element, bool allowDuplicates) => Add(element, allowDuplicates);
        bool SmartData.Interfaces.ISmartSetWriter<PersonalityMap>.Remove(PersonalityMap element) => Remove(element);
        /// <summary>
        /// RemoveAt sits on the non-generic ISmartSetWriter, so callers can remove by index without
        /// knowing the element type.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter.RemoveAt(int index) => RemoveAt(index);
    }
}
