/*
 * Asset grouping CreatureVar variables addressed by index, made from the asset menu. Its explicit
 * interface members forward to the base: the indexer returns one variable, BindListener binds a
 * Creature listener to one index with callNow passed through, and RequestCtorAutoBinding hands on
 * a reference and index.
 */
namespace SmartData.SmartCreature.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/Creature/Creature Multi", order = 1)]
    public class CreatureMulti :  SmartData.Abstract.SmartMulti<Creature, SmartData.SmartCreature.Data.CreatureVar>, SmartData.Interfaces.ISmartMulti<CreatureVar>, SmartData.Interfaces.ISmartMultiBindable<System.Action<Creature>>, SmartData.Interfaces.ISmartMultiAutoBinder
    {
        CreatureVar SmartData.Interfaces.ISmartMulti<CreatureVar>.this[int index] { get { return this[index]; } }
        Sigtrap.Relays.IRelayBinding SmartData.Interfaces.ISmartMultiBindable<System.Action<Creature>>.BindListener(System.Action<Creature> listener, int index, bool callNow) => BindListener(listener, index, callNow);
        void SmartData.Interfaces.ISmartMultiAutoBinder.RequestCtorAutoBinding(SmartData.Interfaces.ISmartRef r, int index) => RequestCtorAutoBinding(r, index);
    }
}
