// Stand-in for the SmartData library's asset types (SmartData.Abstract: SmartVar, SmartConst, SmartMulti,
// SmartSet), written from what the generated classes in src/SmartData and the scripts call, not from the
// library's sources. Assets are ScriptableObjects made with ScriptableObject.CreateInstance<T>().
using System;
using System.Collections.Generic;
using Sigtrap.Relays;
using SmartData.Interfaces;
using UnityEngine;

namespace SmartData.Abstract
{
    /// <summary>A shared variable; every write dispatches its relay with the new value.</summary>
    public abstract class SmartVar<T> : ScriptableObject
    {
        [SerializeField] protected T _value;
        [NonSerialized] Relay<T> _relay;

        Relay<T> R => _relay ?? (_relay = new Relay<T>());

        public T value
        {
            get => _value;
            set { _value = value; R.Dispatch(value); }
        }

        public IRelayLink<T> relay => R.link;

        public IRelayBinding BindListener(Action listener, bool callNow = false)
        {
            var b = R.BindListener(_ => listener());
            if (callNow) listener();
            return b;
        }

        public IRelayBinding BindListener(Action<T> listener, bool callNow = false)
        {
            var b = R.BindListener(listener);
            if (callNow) listener(_value);
            return b;
        }
    }

    /// <summary>A read-only value. Unity loads it from the asset file; here the host sets it once with SetValue.</summary>
    public abstract class SmartConst<T> : ScriptableObject
    {
        [SerializeField] protected T _value;

        public T value => _value;

        /// <summary>Stand-in only: what Unity would load from the asset.</summary>
        public void SetValue(T value) { _value = value; }
    }

    /// <summary>Variables addressed by index, each made the first time its index is asked for.</summary>
    public abstract class SmartMulti<T, TVar> : ScriptableObject where TVar : SmartVar<T>
    {
        [NonSerialized] readonly List<TVar> _vars = new List<TVar>();

        public int count => _vars.Count;

        public TVar this[int index]
        {
            get
            {
                if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
                while (_vars.Count <= index)
                {
                    var v = CreateInstance<TVar>();
                    v.name = name + "[" + _vars.Count + "]";
                    _vars.Add(v);
                }
                return _vars[index];
            }
        }

        public IRelayBinding BindListener(Action<T> listener, int index, bool callNow = false)
            => this[index].BindListener(listener, callNow);

        /// <summary>Points the reference at element index of this multi and makes it raise its own UnityEvent
        /// whenever that element changes.</summary>
        public void RequestCtorAutoBinding(ISmartRef r, int index)
        {
            if (r is SmartRefBase rb)
            {
                rb.SetAsset(this, index);
                rb.ListenUnityEvent(true);
            }
        }
    }

    /// <summary>A shared list; its relay sends (element, true) on add and (element, false) on remove.</summary>
    public abstract class SmartSet<T> : ScriptableObject
    {
        [SerializeField] protected List<T> _set = new List<T>();
        [NonSerialized] Relay<T, bool> _relay;

        Relay<T, bool> R => _relay ?? (_relay = new Relay<T, bool>());

        public int count => _set.Count;

        /// <summary>Replacing an element reports the old one removed, then the new one added.</summary>
        public T this[int index]
        {
            get => _set[index];
            set
            {
                T old = _set[index];
                _set[index] = value;
                R.Dispatch(old, false);
                R.Dispatch(value, true);
            }
        }

        public IRelayLink<T, bool> relay => R.link;

        public bool Add(T element, bool allowDuplicates = false)
        {
            if (!allowDuplicates && _set.Contains(element)) return false;
            _set.Add(element);
            R.Dispatch(element, true);
            return true;
        }

        public bool Remove(T element)
        {
            if (!_set.Remove(element)) return false;
            R.Dispatch(element, false);
            return true;
        }

        public bool RemoveAt(int index)
        {
            if (index < 0 || index >= _set.Count) return false;
            T old = _set[index];
            _set.RemoveAt(index);
            R.Dispatch(old, false);
            return true;
        }

        public IRelayBinding BindListener(Action listener) => R.BindListener((e, a) => listener());

        public IRelayBinding BindListener(Action<T, bool> listener) => R.BindListener(listener);
    }
}
