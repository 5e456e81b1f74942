/*
 * Binds ReadSmartBase to GameObjectSetReader so that reading a GameObject set can be added as a
 * component, listed third in its menu.
 */
using SmartData.Abstract;
using SmartData.SmartGameObject;
using SmartData.SmartGameObject.Data;
using UnityEngine;

namespace SmartData.SmartGameObject.Components
{
	[AddComponentMenu("SmartData/UnityEngine.GameObject/Read Smart UnityEngine.GameObject Set", 2)]
	public class ReadSmartGameObjectSet : ReadSmartBase<GameObjectSetReader> { }
}
