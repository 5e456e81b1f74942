/*
 * Asset holding a constant Canvas reference, made from the asset menu; the ISmartData value getter
 * returns the base value unchanged.
 */
namespace SmartData.SmartCanvas.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/UnityEngine.Canvas/UnityEngine.Canvas Const", order = 3)]
    public class CanvasConst : SmartData.Abstract.SmartConst<UnityEngine.Canvas>, SmartData.Interfaces.ISmartData<UnityEngine.Canvas>
    {
        UnityEngine.Canvas SmartData.Interfaces.ISmartData<UnityEngine.Canvas>.value { get { return value; } }
    }
}
