/*
 * Reader and writer references whose GameObject comes from a variable, a constant or a
 * multi-asset. Each routes updates to its own serialized _onUpdate event.
 */
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartGameObject;
using SmartData.SmartGameObject.Data;
using Sigtrap.Relays;
using System;
using UnityEngine;

namespace SmartData.SmartGameObject
{
	[Serializable]
	public class GameObjectReader : SmartDataRefBase<GameObject,GameObjectVar, GameObjectConst, GameObjectMulti>
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onUpdate;

		/// <summary>
		/// Sealed, so every reader subclass raises the same serialized event.
		/// </summary>
		protected sealed override Action<GameObject> GetUnityEventInvoke() { return _onUpdate.Invoke; }
	}
	
	[Serializable]
	public class GameObjectWriter : SmartDataRefWriter<GameObject,GameObjectVar, GameObjectConst, GameObjectMulti>
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onUpdate;
    
		protected sealed override Action<GameObject> GetUnityEventInvoke() { return _onUpdate.Invoke; }
		/// <summary>
		/// The writer raises the inspector event directly with the value it is given.
		/// </summary>
		protected sealed override void InvokeUnityEvent(GameObject value) { _onUpdate.Invoke(value); }
	}
}
