/*
 * Component wrapping a CanvasSetReader, third in the Canvas component menu.
 */
namespace SmartData.SmartCanvas.Components
{
    [UnityEngine.AddComponentMenu("SmartData/UnityEngine.Canvas/Read Smart UnityEngine.Canvas Set", 2)]
    public class ReadSmartCanvasSet : SmartData.Abstract.ReadSmartBase<SmartData.SmartCanvas.CanvasSetReader> { }
}
