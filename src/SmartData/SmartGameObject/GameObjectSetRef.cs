/*
 * Reader and writer references to a GameObjectSet. Each turns the set's (element, added)
 * notifications into one of two inspector events, _onAdd or _onRemove. The reader also exposes
 * count, indexing, the relay and both binding overloads through explicit ISmartSet members that
 * forward to its base.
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
	public class GameObjectSetReader : SmartSetRefBase<GameObject,GameObjectSet>, ISmartSetRefReader<GameObject>, ISmartRef, ISmartSet<GameObject>, ISmartObject
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onAdd;
		[SerializeField] private GameObjectVar.GameObjectEvent _onRemove;

		/// <summary>
		/// The delegate splits on the bool: true raises _onAdd with the element, false raises
		/// _onRemove.
		/// </summary>
		protected override Action<GameObject,bool> GetUnityEventInvoke() {return (e,a) =>
		{
			if (a) _onAdd.Invoke(e);
			else _onRemove.Invoke(e); // Pretty gross but ok.
		}; }

		/// <summary>
		/// These forward to the inherited members, so the reader can be used as a read-only
		/// ISmartSet.
		/// </summary>
		int ISmartSet<GameObject>.count => count;
		GameObject ISmartSet<GameObject>.this[int index] => this[index];
		IRelayLink<GameObject,bool> ISmartSet<GameObject>.relay => relay;
		IRelayBinding ISmartSet<GameObject>.BindListener(Action listener) => BindListener(listener);
		IRelayBinding ISmartSet<GameObject>.BindListener(Action<GameObject,bool> listener) => BindListener(listener);
	}

	[Serializable]
	public class GameObjectSetWriter : SmartSetRefWriterBase<GameObject,GameObjectSet>, ISmartSetRefReader<GameObject>, ISmartRef, ISmartSet<GameObject>, ISmartObject
	{
		[SerializeField] private GameObjectVar.GameObjectEvent _onAdd;
		[SerializeField] private GameObjectVar.GameObjectEvent _onRemove;

		protected override Action<GameObject,bool> GetUnityEventInvoke() {return (e,a) =>
		{
            if (a) _onAdd.Invoke(e);
            else _onRemove.Invoke(e); // Pretty gross but ok.
        }; }
		/// <summary>
		/// Same split as the delegate above, called directly for a given value and flag.
		/// </summary>
		protected override sealed void InvokeUnityEvent(GameObject value, bool added) { if (added) _onAdd.Invoke(value); else _onRemove.Invoke(value); }
	}
}
