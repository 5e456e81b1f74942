/*
 * Component wrapping a BehaviorMapReader, first in the BehaviorMap component menu.
 */
namespace SmartData.SmartBehaviorMap.Components
{
    [UnityEngine.AddComponentMenu("SmartData/BehaviorMap/Read Smart BehaviorMap", 0)]
    public class ReadSmartBehaviorMap : SmartData.Abstract.ReadSmartBase<SmartData.SmartBehaviorMap.BehaviorMapReader> { }
}
