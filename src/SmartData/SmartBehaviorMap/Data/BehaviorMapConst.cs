/*
 * Asset holding a constant PersonalityMap, made from the asset menu; the ISmartData value getter
 * returns the base value unchanged.
 */
namespace SmartData.SmartBehaviorMap.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/BehaviorMap/BehaviorMap Const", order = 3)]
    public class BehaviorMapConst : SmartData.Abstract.SmartConst<PersonalityMap>, SmartData.Interfaces.ISmartData<PersonalityMap>
    {
        PersonalityMap SmartData.Interfaces.ISmartData<PersonalityMap>.value { get { return value; } }
    }
}
