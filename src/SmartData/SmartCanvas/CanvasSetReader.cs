/*
 * Serializable reference to a CanvasSet that reports additions and removals through inspector-set
 * _onAdd and _onRemove events. Its explicit ISmartSet members pass count, indexer, relay and both
 * BindListener overloads straight through to the base members.
 */
using System;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasSetReader : SmartData.Abstract.SmartSetRefBase<UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasSet>, SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onAdd;
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onRemove;

        /// <summary>
        /// The bool flag picks the event: true invokes _onAdd with the Canvas, false invokes
        /// _onRemove, so (canvas, true) reaches only _onAdd.
        /// </summary>
        protected override Action<UnityEngine.Canvas, bool> GetUnityEventInvoke() => (e, a) => { if (a) { _onAdd.Invoke(e); } else { _onRemove.Invoke(e); } };

        int SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.count { get { return count; } }
        UnityEngine.Canvas SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayLink<UnityEngine.Canvas, bool> SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.relay { get { return relay; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.BindListener(System.Action listener) => BindListener(listener);
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartSet<UnityEngine.Canvas>.BindListener(System.Action<UnityEngine.Canvas, bool> listener) => BindListener(listener);
    }
}
