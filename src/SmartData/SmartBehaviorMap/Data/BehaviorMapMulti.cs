/*
 * Asset grouping BehaviorMapVar variables addressed by index, made from the asset menu. Its
 * explicit interface members forward to the base: the indexer returns the variable at an index,
 * BindListener attaches a PersonalityMap listener to one index passing callNow through, and
 * RequestCtorAutoBinding passes a reference and index on.
 */
namespace SmartData.SmartBehaviorMap.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/BehaviorMap/BehaviorMap Multi", order = 1)]
    public class BehaviorMapMulti :  SmartData.Abstract.SmartMulti<PersonalityMap, SmartData.SmartBehaviorMap.Data.BehaviorMapVar>, SmartData.Interfaces.ISmartMulti<BehaviorMapVar>, SmartData.Interfaces.ISmartMultiBindable<System.Action<PersonalityMap>>, SmartData.Interfaces.ISmartMultiAutoBinder
    {
        BehaviorMapVar SmartData.Interfaces.ISmartMulti<BehaviorMapVar>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartMultiBindable<System.Action<PersonalityMap>>.BindListener(System.Action<PersonalityMap> listener, int index, bool callNow) => BindListener(listener, index, callNow);
        void SmartData.Interfaces.ISmartMultiAutoBinder.RequestCtorAutoBinding(SmartData.Interfaces.ISmartRef r, int index) => RequestCtorAutoBinding(r, index);
    }
}
