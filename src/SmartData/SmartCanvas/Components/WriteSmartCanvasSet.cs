/*
 * Component wrapping a CanvasSetWriter for Canvas elements, fourth in the component menu.
 */
namespace SmartData.SmartCanvas.Components
{
    [UnityEngine.AddComponentMenu("SmartData/UnityEngine.Canvas/Write Smart UnityEngine.Canvas Set", 3)]
    public class WriteSmartCanvasSet : SmartData.Abstract.WriteSetBase<UnityEngine.Canvas, SmartData.SmartCanvas.CanvasSetWriter> { }
}
