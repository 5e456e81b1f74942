/*
 * A GameObject set asset made from the create-asset menu. Every explicit interface member below
 * forwards to the inherited SmartSet member of the same name, and bool results are passed back
 * unchanged. Readers therefore get count, indexing, the add/remove relay and listener binding,
 * while writers also get indexed assignment, Add, Remove and RemoveAt.
 */
using SmartData.Abstract;
using SmartData.Interfaces;
using SmartData.SmartGameObject;
using Sigtrap.Relays;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartData.SmartGameObject.Data
{
	[CreateAssetMenu(menuName = "SmartData/UnityEngine.GameObject/UnityEngine.GameObject Set", order = 2)]
	public class GameObjectSet : SmartSet<GameObject>, ISmartDataSet<GameObject>, ISmartSet<GameObject>, ISmartSetWriter<GameObject>, ISmartSetWriter, ISmartAutoBinder, ISmartObject
	{
		int ISmartSet<GameObject>.count => count;
		GameObject ISmartSet<GameObject>.this[int index] => this[index];
		/// <summary>
		/// The relay carries the element and a bool; the set references below read true as added
		/// and false as removed.
		/// </summary>
		IRelayLink<GameObject,bool> ISmartSet<GameObject>.relay => relay;
		/// <summary>
		/// Two binding shapes are exposed: one for any change with no arguments, and one that
		/// receives the element and the added flag.
		/// </summary>
		IRelayBinding ISmartSet<GameObject>.BindListener(Action listener) => BindListener(listener);
		IRelayBinding ISmartSet<GameObject>.BindListener(Action<GameObject,bool> listener) => BindListener(listener);
		
		GameObject ISmartSetWriter<GameObject>.this[int index]
		{
			get {return this[index];}
			set {this[index] = value;}
		}
		/// <summary>
		/// Whether duplicates are accepted is up to the caller, through allowDuplicates.
		/// </summary>
		bool ISmartSetWriter<GameObject>.Add(GameObject element, bool allowDuplicates) => Add(element, allowDuplicates);
		bool ISmartSetWriter<GameObject>.Remove(GameObject element) => Remove(element);
		bool ISmartSetWriter.RemoveAt(int index) => RemoveAt(index);
	}
}
