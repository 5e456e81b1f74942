/*
 * Asset variable of Canvas; its nested CanvasEvent is the serializable UnityEvent type that every
 * Canvas reader and writer here declares for its callbacks.
 */
using UnityEngine.Events;
using UnityEngine;

namespace SmartData.SmartCanvas.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/UnityEngine.Canvas/UnityEngine.Canvas Variable", order = 0)]
    public class CanvasVar : SmartData.Abstract.SmartVar<UnityEngine.Canvas>
    {
        [System.Serializable]
        public class CanvasEvent : UnityEngine.Events.UnityEvent<UnityEngine.Canvas> { }
    }
}
