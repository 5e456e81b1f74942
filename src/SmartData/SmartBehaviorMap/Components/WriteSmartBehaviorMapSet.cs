/*
 * Component wrapping a BehaviorMapSetWriter for PersonalityMap elements, fourth in the component
 * menu.
 */
namespace SmartData.SmartBehaviorMap.Components
{
    [UnityEngine.AddComponentMenu("SmartData/BehaviorMap/Write Smart BehaviorMap Set", 3)]
    public class WriteSmartBehaviorMapSet : SmartData.Abstract.WriteSetBase<PersonalityMap, SmartData.SmartBehaviorMap.BehaviorMapSetWriter> { }
}
