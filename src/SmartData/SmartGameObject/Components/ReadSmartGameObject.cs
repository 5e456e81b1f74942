/*
 * Binds ReadSmartBase to GameObjectReader so that reading a GameObject smart value can be added as
 * a component, listed first in its menu.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartGameObject.Data;
using SmartData.SmartGameObject;

namespace SmartData.SmartGameObject.Components
{
	[AddComponentMenu("SmartData/UnityEngine.GameObject/Read Smart UnityEngine.GameObject", 0)]
	public class ReadSmartGameObject : ReadSmartBase<GameObjectReader> { }
}
