/*
 * Serializable reference to a CanvasMulti of Canvas variables; it converts implicitly to its
 * current Canvas and gives the base the inspector-set _onUpdate event.
 */
using System;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasMultiReader : SmartData.Abstract.SmartDataMultiRef<SmartData.SmartCanvas.Data.CanvasMulti, UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasVar>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onUpdate;
        /// <summary>
        /// Converting a null reader throws NullReferenceException, since r.value is read without a
        /// check.
        /// </summary>
        public static implicit operator UnityEngine.Canvas(CanvasMultiReader r) => r.value;
        protected override Action<UnityEngine.Canvas> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}
