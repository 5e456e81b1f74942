/*
 * Component wrapping a BehaviorMapWriter for PersonalityMap values, second in the component menu.
 */
namespace SmartData.SmartBehaviorMap.Components
{
    [UnityEngine.AddComponentMenu("SmartData/BehaviorMap/Write Smart BehaviorMap", 1)]
    public class WriteSmartBehaviorMap : SmartData.Abstract.WriteSmartBase<PersonalityMap, SmartData.SmartBehaviorMap.BehaviorMapWriter> { }
}
