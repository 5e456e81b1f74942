/*
 * Binds WriteSetBase to GameObject and GameObjectSetWriter, so that writing a GameObject set can
 * be added as a component, menu order 3.
 */
using SmartData.Abstract;
using SmartData.SmartGameObject;
using SmartData.SmartGameObject.Data;
using UnityEngine;

namespace SmartData.SmartGameObject.Components
{
	[AddComponentMenu("SmartData/UnityEngine.GameObject/Write Smart UnityEngine.GameObject Set", 3)]
	public class WriteSmartGameObjectSet : WriteSetBase<GameObject, GameObjectSetWriter> { }
}
