/*
 * Asset holding a constant Creature, made from the asset menu; the ISmartData value getter returns
 * the base value.
 */
namespace SmartData.SmartCreature.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/Creature/Creature Const", order = 3)]
    public class CreatureConst : SmartData.Abstract.SmartConst<Creature>, SmartData.Interfaces.ISmartData<Creature>
    {
        Creature SmartData.Interfaces.ISmartData<Creature>.value { get { return value; } }
    }
}
