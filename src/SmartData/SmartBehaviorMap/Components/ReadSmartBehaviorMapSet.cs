/*
 * Component wrapping a BehaviorMapSetReader, third in the BehaviorMap component menu.
 */
namespace SmartData.SmartBehaviorMap.Components
{
    [UnityEngine.AddComponentMenu("SmartData/BehaviorMap/Read Smart BehaviorMap Set", 2)]
    public class ReadSmartBehaviorMapSet : SmartData.Abstract.ReadSmartBase<SmartData.SmartBehaviorMap.BehaviorMapSetReader> { }
}
