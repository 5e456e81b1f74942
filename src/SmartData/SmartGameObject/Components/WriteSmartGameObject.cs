/*
 * Binds WriteSmartBase to GameObject and GameObjectWriter, so that writing a GameObject smart
 * value can be added as a component, menu order 1.
 */
using UnityEngine;
using SmartData.Abstract;
using SmartData.SmartGameObject.Data;
using SmartData.SmartGameObject;

namespace SmartData.SmartGameObject.Components
{
	[AddComponentMenu("SmartData/UnityEngine.GameObject/Write Smart UnityEngine.GameObject", 1)]
	public class WriteSmartGameObject : WriteSmartBase<GameObject, GameObjectWriter> { }
}
