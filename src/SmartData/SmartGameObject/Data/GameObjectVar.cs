/*
 * A GameObject variable asset made from the create-asset menu. It also declares the UnityEvent
 * type that the GameObject references use for their inspector callbacks.
 */
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartGameObject;
using Sigtrap.Relays;
using System;
using UnityEngine;

namespace SmartData.SmartGameObject.Data
{
	[CreateAssetMenu(menuName = "SmartData/UnityEngine.GameObject/UnityEngine.GameObject Variable", order = 0)]
	public class GameObjectVar : SmartVar<GameObject>, ISmartVar<GameObject>, ISmartDataWriter<GameObject>, ISmartEvent<GameObject>, ISmartEventDispatcher, ISmartAutoBinder, ISmartObject
	{
		/// <summary>
		/// A concrete, Serializable subclass of the generic UnityEvent, so fields of this type can
		/// be saved and edited in the inspector.
		/// </summary>
		[Serializable]
		public class GameObjectEvent : UnityEngine.Events.UnityEvent<GameObject>
		{}
	}
}
