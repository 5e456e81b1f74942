/*
 * Serializable writable Canvas reference, typed over CanvasVar, CanvasConst and CanvasMulti, that
 * fires the inspector-set _onUpdate event through its sealed callback and InvokeUnityEvent.
 */
using System;
using UnityEngine;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasWriter : SmartData.Abstract.SmartDataRefWriter<UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasVar, SmartData.SmartCanvas.Data.CanvasConst, SmartData.SmartCanvas.Data.CanvasMulti>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onUpdate;

        protected sealed override Action<UnityEngine.Canvas> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected sealed override void InvokeUnityEvent(UnityEngine.Canvas value) => _onUpdate.Invoke(value);

    }
}
