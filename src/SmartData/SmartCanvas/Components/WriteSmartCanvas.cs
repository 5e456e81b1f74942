/*
 * Component wrapping a CanvasWriter for Canvas values, second in the component menu.
 */
namespace SmartData.SmartCanvas.Components
{
    [UnityEngine.AddComponentMenu("SmartData/UnityEngine.Canvas/Write Smart UnityEngine.Canvas", 1)]
    public class WriteSmartCanvas : SmartData.Abstract.WriteSmartBase<UnityEngine.Canvas, SmartData.SmartCanvas.CanvasWriter> { }
}
