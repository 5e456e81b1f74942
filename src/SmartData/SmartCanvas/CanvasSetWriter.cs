/*
 * Writable reference to a CanvasSet that routes each change by its added flag, true to _onAdd and
 * false to _onRemove, both in the returned delegate and the sealed InvokeUnityEvent.
 */
using System;
using UnityEngine;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasSetWriter : SmartData.Abstract.SmartSetRefWriterBase<UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasSet>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onAdd;
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onRemove;

        protected override Action<UnityEngine.Canvas, bool> GetUnityEventInvoke() => (e, a) => { if (a) { _onAdd.Invoke(e); } else { _onRemove.Invoke(e); } };
        protected sealed override void InvokeUnityEvent(UnityEngine.Canvas value, bool added) { if (added) { _onAdd.Invoke(value); } else { _onRemove.Invoke(value); } }
    }
}
