// Stand-in for the Sigtrap.Relays library (Relay, Relay<T>, Relay<T,U>, their listen-only links and bindings),
// written from what the game's scripts and SmartData call, not from the library's sources.
using System;
using System.Collections.Generic;

namespace Sigtrap.Relays
{
    /// <summary>A handle on one listener; Enable(false) takes it off its relay, Enable(true) puts it back.</summary>
    public interface IRelayBinding
    {
        void Enable(bool enable);
    }

    /// <summary>Listen-only operations shared by every relay and link.</summary>
    public interface IRelayLinkBase<TDelegate> where TDelegate : Delegate
    {
        bool AddListener(TDelegate listener, bool allowDuplicates = false);
        bool RemoveListener(TDelegate listener);
        bool AddOnce(TDelegate listener, bool allowDuplicates = false);
        bool RemoveOnce(TDelegate listener);
        IRelayBinding BindListener(TDelegate listener, bool allowDuplicates = false);
    }

    public interface IRelayLink : IRelayLinkBase<Action> { }
    public interface IRelayLink<T> : IRelayLinkBase<Action<T>> { }
    public interface IRelayLink<T, U> : IRelayLinkBase<Action<T, U>> { }

    /// <summary>Listener list shared by the three relays; Dispatch walks a snapshot of it.</summary>
    public abstract class RelayBase<TDelegate> : IRelayLinkBase<TDelegate> where TDelegate : Delegate
    {
        enum Kind { Normal, Once, Bound }

        sealed class Entry
        {
            public TDelegate listener;
            public Kind kind;
            public bool live;
        }

        sealed class Binding : IRelayBinding
        {
            readonly RelayBase<TDelegate> _relay;
            readonly Entry _entry;
            readonly bool _allowDuplicates;

            public Binding(RelayBase<TDelegate> relay, Entry entry, bool allowDuplicates)
            {
                _relay = relay; _entry = entry; _allowDuplicates = allowDuplicates;
            }

            public void Enable(bool enable)
            {
                if (enable == _entry.live) return;
                if (enable) _relay.Insert(_entry, _allowDuplicates);
                else _relay.Drop(_entry);
            }
        }

        /// <summary>Forwards the listen-only calls; a relay hands one out as its link.</summary>
        protected class LinkBase : IRelayLinkBase<TDelegate>
        {
            readonly RelayBase<TDelegate> _r;
            public LinkBase(RelayBase<TDelegate> r) { _r = r; }
            public bool AddListener(TDelegate l, bool allowDuplicates = false) => _r.AddListener(l, allowDuplicates);
            public bool RemoveListener(TDelegate l) => _r.RemoveListener(l);
            public bool AddOnce(TDelegate l, bool allowDuplicates = false) => _r.AddOnce(l, allowDuplicates);
            public bool RemoveOnce(TDelegate l) => _r.RemoveOnce(l);
            public IRelayBinding BindListener(TDelegate l, bool allowDuplicates = false) => _r.BindListener(l, allowDuplicates);
        }

        readonly List<Entry> _entries = new List<Entry>();

        bool Contains(TDelegate listener)
        {
            foreach (var e in _entries) if (e.listener.Equals(listener)) return true;
            return false;
        }

        bool Insert(Entry e, bool allowDuplicates)
        {
            if (e.listener == null || (!allowDuplicates && Contains(e.listener))) return false;
            e.live = true;
            _entries.Add(e);
            return true;
        }

        void Drop(Entry e)
        {
            e.live = false;
            _entries.Remove(e);
        }

        bool Remove(TDelegate listener, Kind kind)
        {
            var e = _entries.Find(x => x.kind == kind && x.listener.Equals(listener));
            if (e == null) return false;
            Drop(e);
            return true;
        }

        public bool AddListener(TDelegate listener, bool allowDuplicates = false)
            => Insert(new Entry { listener = listener, kind = Kind.Normal }, allowDuplicates);

        public bool RemoveListener(TDelegate listener) => Remove(listener, Kind.Normal);

        /// <summary>The listener is called on the next dispatch only, then dropped.</summary>
        public bool AddOnce(TDelegate listener, bool allowDuplicates = false)
            => Insert(new Entry { listener = listener, kind = Kind.Once }, allowDuplicates);

        public bool RemoveOnce(TDelegate listener) => Remove(listener, Kind.Once);

        /// <summary>Adds the listener and hands back a binding that switches it off and on.
        /// The binding is returned even when a duplicate kept it from being added.</summary>
        public IRelayBinding BindListener(TDelegate listener, bool allowDuplicates = false)
        {
            var e = new Entry { listener = listener, kind = Kind.Bound };
            Insert(e, allowDuplicates);
            return new Binding(this, e, allowDuplicates);
        }

        /// <summary>The listeners to call for one dispatch: those present when it starts and still present
        /// when their turn comes. Once-listeners are dropped before they are called.</summary>
        protected IEnumerable<TDelegate> Listeners()
        {
            if (_entries.Count == 0) yield break;
            foreach (var e in _entries.ToArray())
            {
                if (!e.live) continue;
                if (e.kind == Kind.Once) Drop(e);
                yield return e.listener;
            }
        }
    }

    public class Relay : RelayBase<Action>, IRelayLink
    {
        sealed class Link : LinkBase, IRelayLink { public Link(RelayBase<Action> r) : base(r) { } }

        IRelayLink _link;
        /// <summary>A view of this relay that can listen but not dispatch.</summary>
        public IRelayLink link => _link ?? (_link = new Link(this));

        public void Dispatch()
        {
            foreach (var l in Listeners()) l();
        }
    }

    public class Relay<T> : RelayBase<Action<T>>, IRelayLink<T>
    {
        sealed class Link : LinkBase, IRelayLink<T> { public Link(RelayBase<Action<T>> r) : base(r) { } }

        IRelayLink<T> _link;
        public IRelayLink<T> link => _link ?? (_link = new Link(this));

        public void Dispatch(T arg)
        {
            foreach (var l in Listeners()) l(arg);
        }
    }

    public class Relay<T, U> : RelayBase<Action<T, U>>, IRelayLink<T, U>
    {
        sealed class Link : LinkBase, IRelayLink<T, U> { public Link(RelayBase<Action<T, U>> r) : base(r) { } }

        IRelayLink<T, U> _link;
        public IRelayLink<T, U> link => _link ?? (_link = new Link(this));

        public void Dispatch(T arg1, U arg2)
        {
            foreach (var l in Listeners()) l(arg1, arg2);
        }
    }
}
