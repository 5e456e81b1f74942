/*
 * A GameObject multi-asset over GameObjectVar entries. Its explicit interface members each forward
 * to the inherited member of the same name, so the type fulfils the index, binding and
 * auto-binding interfaces.
 */
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartGameObject;
using Sigtrap.Relays;
using System;
using UnityEngine;

namespace SmartData.SmartGameObject.Data
{
	[CreateAssetMenu(menuName = "SmartData/UnityEngine.GameObject/UnityEngine.GameObject Multi", order = 1)]
	public class GameObjectMulti : SmartMulti<GameObject,GameObjectVar>, ISmartMulti<GameObject,GameObjectVar>, ISmartMulti<GameObjectVar>, ISmartMultiBindable<Action<GameObject>>, ISmartMultiAutoBinder, ISmartObject
	{
		/// <summary>
		/// Indexing through the interface returns the GameObjectVar stored at that index.
		/// </summary>
		GameObjectVar ISmartMulti<GameObjectVar>.this[int index] => this[index];
		/// <summary>
		/// Binds a listener to the entry at the given index; callNow is passed through unchanged.
		/// </summary>
		IRelayBinding ISmartMultiBindable<Action<GameObject>>.BindListener(Action<GameObject> listener, int index, bool callNow) => BindListener(listener, index, callNow);
		void ISmartMultiAutoBinder.RequestCtorAutoBinding(ISmartRef r, int index) => RequestCtorAutoBinding(r, index);
	}
}
