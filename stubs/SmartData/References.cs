// Stand-in for the SmartData library's references (SmartData.Abstract: SmartDataRefBase, SmartDataRefWriter,
// SmartDataMultiRef, SmartDataMultiRefWriter, SmartSetRefBase, SmartSetRefWriterBase), written from what the
// generated classes in src/SmartData and the scripts call, not from the library's sources.
//
// A reference is a [Serializable] plain object a component holds. Unity points it at its asset by
// serialization; here the host calls SetAsset(asset, index). The asset pointer and index are serialized
// fields, so a copy made by Instantiate points at the same asset; the reference's own relay and its
// bindings are [NonSerialized] and made again, lazily, on the copy.
using System;
using Sigtrap.Relays;
using SmartData.Interfaces;
using UnityEngine;

namespace SmartData.Abstract
{
    /// <summary>What every reference shares: the asset it points at and the host's SetAsset.</summary>
    [Serializable]
    public abstract class SmartRefBase : ISmartRef
    {
        [SerializeField] protected ScriptableObject _asset;
        [SerializeField] protected int _index;

        [NonSerialized] IRelayBinding _forward;
        [NonSerialized] IRelayBinding _unityEventBinding;
        [NonSerialized] int _writing;

        // Unity's serializer never leaves a serialized field of a [Serializable] class null (the generated
        // references' UnityEvents); a reference made with new gets the same treatment.
        protected SmartRefBase() { Engine.Fill(this, 0); }

        /// <summary>Host call: points this reference at its asset (a variable, const, multi with the element
        /// index, set or event asset of the reference's types). Null clears it. Listeners bound on the
        /// reference stay bound and follow it to the new asset.</summary>
        public void SetAsset(ScriptableObject asset, int index = 0)
        {
            if (asset != null && !Accepts(asset))
                throw new ArgumentException(GetType().Name + " cannot point at a " + asset.GetType().Name);
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
            _asset = asset;
            _index = index;
            if (HasRelay) Rewire();
        }

        private protected abstract bool Accepts(ScriptableObject asset);

        /// <summary>Binds this reference's own relay to the relay of what it points at; null if nothing.</summary>
        private protected abstract IRelayBinding ForwardFromAsset();
        private protected abstract bool HasRelay { get; }
        /// <summary>Binds the reference's UnityEvent to its own relay (skipped for the reference's own writes).</summary>
        private protected virtual IRelayBinding BindUnityEvent() => null;

        private protected void Rewire()
        {
            _forward?.Enable(false);
            _forward = ForwardFromAsset();
        }

        private protected bool Writing => _writing > 0;

        private protected void BeginWrite() { _writing++; }
        private protected void EndWrite() { _writing--; }

        /// <summary>Used by the Read/Write components and multi auto-binding: while on, every change of the
        /// asset raises the reference's own UnityEvent.</summary>
        internal void ListenUnityEvent(bool on)
        {
            if (on && _unityEventBinding == null) _unityEventBinding = BindUnityEvent();
            else _unityEventBinding?.Enable(on);
        }

        private protected string NoAsset(string what)
            => GetType().Name + " has no asset (SetAsset points it at one): " + what + " is dropped";
    }

    /// <summary>A reference whose value lives in a SmartVar: a variable itself or an element of a multi.</summary>
    [Serializable]
    public abstract class SmartValueRefBase<T> : SmartRefBase
    {
        [NonSerialized] Relay<T> _relay;

        Relay<T> R
        {
            get
            {
                if (_relay == null) { _relay = new Relay<T>(); Rewire(); }
                return _relay;
            }
        }

        private protected override bool HasRelay => _relay != null;

        /// <summary>The variable read and written, or null (no asset, or a const).</summary>
        private protected abstract SmartVar<T> Var { get; }
        private protected virtual T Fallback => default(T);

        private protected override IRelayBinding ForwardFromAsset() => Var?.relay.BindListener(R.Dispatch, true);

        private protected override IRelayBinding BindUnityEvent()
        {
            Action<T> invoke = GetUnityEventInvoke();
            return R.BindListener(v => { if (!Writing) invoke(v); }, true);
        }

        /// <summary>Reads the asset; default(T) when there is none.</summary>
        public T value
        {
            get
            {
                var v = Var;
                return v != null ? v.value : Fallback;
            }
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
            if (callNow) listener(value);
            return b;
        }

        protected abstract Action<T> GetUnityEventInvoke();
        protected virtual void InvokeUnityEvent(T value) { }

        /// <summary>Writes the asset (its relay dispatches), then raises the reference's UnityEvent once.</summary>
        private protected void Write(T newValue)
        {
            var v = Var;
            if (v != null)
            {
                BeginWrite();
                try { v.value = newValue; }
                finally { EndWrite(); }
            }
            else if (_asset != null) throw new InvalidOperationException(GetType().Name + " points at the const " + _asset.name + ", which cannot be written");
            else Debug.LogWarning(NoAsset("the write of " + newValue));
            InvokeUnityEvent(newValue);
        }
    }

    /// <summary>Reads a variable, a const or one element of a multi.</summary>
    [Serializable]
    public abstract class SmartDataRefBase<T, TVar, TConst, TMulti> : SmartValueRefBase<T>
        where TVar : SmartVar<T> where TConst : SmartConst<T> where TMulti : SmartMulti<T, TVar>
    {
        private protected override bool Accepts(ScriptableObject asset) => asset is TVar || asset is TConst || asset is TMulti;

        private protected override SmartVar<T> Var
        {
            get
            {
                switch (_asset)
                {
                    case TVar v: return v;
                    case TMulti m: return m[_index];
                    default: return null;
                }
            }
        }

        private protected override T Fallback => _asset is TConst c ? c.value : default(T);
    }

    [Serializable]
    public abstract class SmartDataRefWriter<T, TVar, TConst, TMulti> : SmartDataRefBase<T, TVar, TConst, TMulti>
        where TVar : SmartVar<T> where TConst : SmartConst<T> where TMulti : SmartMulti<T, TVar>
    {
        public new T value
        {
            get => base.value;
            set => Write(value);
        }

        protected abstract override void InvokeUnityEvent(T value);
    }

    /// <summary>Reads one element of a multi (the index given to SetAsset).</summary>
    [Serializable]
    public abstract class SmartDataMultiRef<TMulti, T, TVar> : SmartValueRefBase<T>
        where TMulti : SmartMulti<T, TVar> where TVar : SmartVar<T>
    {
        private protected override bool Accepts(ScriptableObject asset) => asset is TMulti;

        private protected override SmartVar<T> Var => _asset is TMulti m ? m[_index] : null;
    }

    [Serializable]
    public abstract class SmartDataMultiRefWriter<TMulti, T, TVar> : SmartDataMultiRef<TMulti, T, TVar>
        where TMulti : SmartMulti<T, TVar> where TVar : SmartVar<T>
    {
        public new T value
        {
            get => base.value;
            set => Write(value);
        }

        protected abstract override void InvokeUnityEvent(T value);
    }

    /// <summary>Reads a set; its relay passes (element, added).</summary>
    [Serializable]
    public abstract class SmartSetRefBase<T, TSet> : SmartRefBase where TSet : SmartSet<T>
    {
        [NonSerialized] Relay<T, bool> _relay;

        Relay<T, bool> R
        {
            get
            {
                if (_relay == null) { _relay = new Relay<T, bool>(); Rewire(); }
                return _relay;
            }
        }

        private protected TSet Set => _asset as TSet;

        private protected override bool Accepts(ScriptableObject asset) => asset is TSet;
        private protected override bool HasRelay => _relay != null;
        private protected override IRelayBinding ForwardFromAsset() => Set?.relay.BindListener(R.Dispatch, true);

        private protected override IRelayBinding BindUnityEvent()
        {
            Action<T, bool> invoke = GetUnityEventInvoke();
            return R.BindListener((e, a) => { if (!Writing) invoke(e, a); }, true);
        }

        /// <summary>0 with no asset.</summary>
        public int count => Set != null ? Set.count : 0;

        public T this[int index]
        {
            get
            {
                if (Set == null) throw new ArgumentOutOfRangeException(nameof(index), GetType().Name + " has no asset");
                return Set[index];
            }
        }

        public IRelayLink<T, bool> relay => R.link;

        public IRelayBinding BindListener(Action listener) => R.BindListener((e, a) => listener());

        public IRelayBinding BindListener(Action<T, bool> listener) => R.BindListener(listener);

        protected abstract Action<T, bool> GetUnityEventInvoke();
        protected virtual void InvokeUnityEvent(T value, bool added) { }
    }

    /// <summary>Writes a set; each change raises the set's relay, then the reference's UnityEvent.</summary>
    [Serializable]
    public abstract class SmartSetRefWriterBase<T, TSet> : SmartSetRefBase<T, TSet> where TSet : SmartSet<T>
    {
        protected abstract override void InvokeUnityEvent(T value, bool added);

        TSet Target(string what)
        {
            if (Set == null) Debug.LogWarning(NoAsset(what));
            return Set;
        }

        public new T this[int index]
        {
            get => base[index];
            set
            {
                T old = base[index];
                BeginWrite();
                try { Set[index] = value; }
                finally { EndWrite(); }
                InvokeUnityEvent(old, false);
                InvokeUnityEvent(value, true);
            }
        }

        public bool Add(T element, bool allowDuplicates = false)
        {
            var set = Target("the add of " + element);
            if (set == null) return false;
            BeginWrite();
            bool done;
            try { done = set.Add(element, allowDuplicates); }
            finally { EndWrite(); }
            if (done) InvokeUnityEvent(element, true);
            return done;
        }

        public bool Remove(T element)
        {
            var set = Target("the removal of " + element);
            if (set == null) return false;
            BeginWrite();
            bool done;
            try { done = set.Remove(element); }
            finally { EndWrite(); }
            if (done) InvokeUnityEvent(element, false);
            return done;
        }

        public bool RemoveAt(int index)
        {
            var set = Target("the removal at " + index);
            if (set == null || index < 0 || index >= set.count) return false;
            T old = set[index];
            BeginWrite();
            try { set.RemoveAt(index); }
            finally { EndWrite(); }
            InvokeUnityEvent(old, false);
            return true;
        }
    }
}
