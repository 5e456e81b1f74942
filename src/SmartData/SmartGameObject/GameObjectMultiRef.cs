/*
 * Reader and writer references to a GameObjectMulti. Each gives its base the invoke method of its
 * serialized _onUpdate event to call with the new GameObject. Both convert implicitly to their
 * current GameObject value.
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
	public class GameObjectMultiReader : SmartDataMultiRef<GameObjectMulti, GameObject, GameObjectVar>
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onUpdate;

		/// <summary>
		/// Lets a reader stand in wherever a GameObject is expected, yielding r.value.
		/// </summary>
		public static implicit operator GameObject(GameObjectMultiReader r) => r.value;


		/// <summary>
		/// The base receives the event's Invoke method as a delegate, so inspector callbacks fire
		/// with the GameObject value.
		/// </summary>
		protected override Action<GameObject> GetUnityEventInvoke() { return _onUpdate.Invoke; }
	}

	[Serializable]
	public class GameObjectMultiWriter : SmartDataMultiRefWriter<GameObjectMulti, GameObject, GameObjectVar>
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onUpdate;

		public static implicit operator GameObject(GameObjectMultiWriter r) => r.value;
    
		protected override Action<GameObject> GetUnityEventInvoke() { return _onUpdate.Invoke; }
		/// <summary>
		/// Sealed, so subclasses cannot change how a write reaches the inspector event.
		/// </summary>
		protected override sealed void InvokeUnityEvent(GameObject value) { _onUpdate.Invoke(value); }
	}
}
