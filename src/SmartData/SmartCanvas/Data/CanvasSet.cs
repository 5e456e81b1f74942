/*
 * Asset holding an indexed collection of Canvas elements, made from the asset menu. Each explicit
 * interface member forwards to the base SmartSet member of the same name, so readers see count,
 * indexed access, the change relay and listener binding, while writers also get indexed
 * assignment, Add, Remove and RemoveAt.
 */
namespace SmartData.SmartCanvas.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/UnityEngine.Canvas/UnityEngine.Canvas Set", order = 2)]
    public class CanvasSet : SmartData.Abstract.SmartSet<UnityEngine.Canvas>, SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>, SmartData.Interfaces.ISmartSetWriter<UnityEngine.Canvas>, SmartData.Interfaces.ISmartSetWriter
    {
        int SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.count { get { return count; } }
        UnityEngine.Canvas SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayLink<UnityEngine.Canvas, bool> SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.relay { get { return relay; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.BindListener(System.Action listener) => BindListener(listener);
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.BindListener(System.Action<UnityEngine.Canvas, bool> listener) => BindListener(listener);
        /// <summary>
        /// The setter writes through the base indexer, so any change notification for the replaced
        /// slot comes from the base.
        /// </summary>
        UnityEngine.Canvas SmartData.Interfaces.ISmartSetWriter<UnityEngine.Canvas>.this[int index] { get => this[index]; set => this[index] = value; }
        /// <summary>
        /// Both the returned bool and what allowDuplicates does are decided by the base Add.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter<UnityEngine.Canvas>.Add(UnityEngine.Canvas element, bool allowDuplicates) => Add(element, allowDuplicates);
        bool SmartData.Interfaces.ISmartSetWriter<UnityEngine.Canvas>.Remove(UnityEngine.Canvas element) => Remove(element);
        /// <summary>
        /// RemoveAt is on the non-generic ISmartSetWriter, letting callers remove by index without
        /// naming the element type.
        /// </summary>
        bool SmartData.Interfaces.ISmartSetWriter.RemoveAt(int index) => RemoveAt(index);
    }
}
