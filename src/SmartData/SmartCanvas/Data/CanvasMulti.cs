/*
 * Asset grouping CanvasVar variables addressed by index, made from the asset menu. Its explicit
 * interface members forward to the base: the indexer returns one variable, BindListener binds a
 * Canvas listener to one index with callNow passed through, and RequestCtorAutoBinding hands on a
 * reference and index.
 */
namespace SmartData.SmartCanvas.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/UnityEngine.Canvas/UnityEngine.Canvas Multi", order = 1)]
    public class CanvasMulti :  SmartData.Abstract.SmartMulti<UnityEngine.Canvas, SmartData.SmartCanvas.Data.CanvasVar>, SmartData.Interfaces.ISmartMulti<CanvasVar>, SmartData.Interfaces.ISmartMultiBindable<System.Action<UnityEngine.Canvas>>, SmartData.Interfaces.ISmartMultiAutoBinder
    {
        CanvasVar SmartData.Interfaces.ISmartMulti<CanvasVar>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartMultiBindable<System.Action<UnityEngine.Canvas>>.BindListener(System.Action<UnityEngine.Canvas> listener, int index, bool callNow) => BindListener(listener, index, callNow);
        void SmartData.Interfaces.ISmartMultiAutoBinder.RequestCtorAutoBinding(SmartData.Interfaces.ISmartRef r, int index) => RequestCtorAutoBinding(r, index);
    }
}
