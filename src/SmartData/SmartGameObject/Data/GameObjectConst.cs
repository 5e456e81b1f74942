/*
 * A constant GameObject asset made from the create-asset menu. Its explicit interface member
 * returns the inherited value, so it can serve as an ISmartData source.
 */
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartGameObject;
using UnityEngine;

namespace SmartData.SmartGameObject.Data
{
	[CreateAssetMenu(menuName = "SmartData/UnityEngine.GameObject/UnityEngine.GameObject Const", order = 3)]
	public class GameObjectConst : SmartConst<GameObject>, ISmartConst<GameObject>, ISmartData<GameObject>, ISmartObject { GameObject ISmartData<GameObject>.value => value; }
}
