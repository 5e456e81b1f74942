/*
 * Serializable Canvas reference typed by its base over CanvasVar, CanvasConst and CanvasMulti,
 * firing the inspector-set _onUpdate event.
 */
using System;

namespace SmartData.SmartCanvas
{
    [Serializable]
    public class CanvasReader : SmartData.Abstract.SmartDataRefBase<UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasVar, SmartData.SmartCanvas.Data.CanvasConst, SmartData.SmartCanvas.Data.CanvasMulti>
    {
        [UnityEngine.SerializeField]
        SmartData.SmartCanvas.Data.CanvasVar.CanvasEvent _onUpdate;
        protected sealed override Action<UnityEngine.Canvas> GetUnityEventInvoke() => _onUpdate.Invoke;
    }
}
