/*
 * Writable reference into a CanvasMulti that converts implicitly to its current Canvas and fires
 * the inspector-set _onUpdate event both via its callback delegate and the sealed
 * InvokeUnityEvent.
 */
using System;
using UnityEngine;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasMultiWriter : SmartData.Abstract.SmartDataMultiRefWriter<SmartData.SmartCanvas.Data.CanvasMulti, UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onUpdate;
        public static implicit operator UnityEngine.Canvas(CanvasMultiWriter r) => r.value;
        protected override Action<UnityEngine.Canvas> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(UnityEngine.Canvas value) => _onUpdate.Invoke(value);
    }
}
