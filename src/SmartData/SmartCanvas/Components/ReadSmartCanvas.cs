/*
 * Component wrapping a CanvasReader, first in the Canvas component menu.
 */
namespace SmartData.SmartCanvas.Components
{
    [UnityEngine.AddComponentMenu("SmartData/UnityEngine.Canvas/Read Smart UnityEngine.Canvas", 0)]
    public class ReadSmartCanvas : SmartData.Abstract.ReadSmartBase<SmartData.SmartCanvas.CanvasReader> { }
}
