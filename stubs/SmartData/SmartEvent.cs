// Stand-in for the SmartData library's event types (SmartData.SmartEvent[.Data]: EventVar, EventListener,
// EventDispatcher), written from the scripts' calls, not from the library's sources.
using System;
using Sigtrap.Relays;
using SmartData.Abstract;
using SmartData.SmartEvent.Data;
using UnityEngine;

namespace SmartData.SmartEvent.Data
{
    /// <summary>An event asset: Dispatch calls everything listening on its relay.</summary>
    public class EventVar : ScriptableObject
    {
        [NonSerialized] Relay _relay;

        Relay R => _relay ?? (_relay = new Relay());

        public IRelayLink relay => R.link;

        public void Dispatch() { R.Dispatch(); }
    }
}

namespace SmartData.SmartEvent
{
    /// <summary>A reference that listens to an EventVar.</summary>
    [Serializable]
    public class EventListener : SmartRefBase
    {
        [NonSerialized] Relay _relay;

        Relay R
        {
            get
            {
                if (_relay == null) { _relay = new Relay(); Rewire(); }
                return _relay;
            }
        }

        private protected EventVar Event => _asset as EventVar;

        private protected override bool Accepts(ScriptableObject asset) => asset is EventVar;
        private protected override bool HasRelay => _relay != null;
        private protected override IRelayBinding ForwardFromAsset() => Event?.relay.BindListener(R.Dispatch, true);

        public IRelayLink relay => R.link;

        public IRelayBinding BindListener(Action listener) => R.BindListener(listener);
    }

    /// <summary>A reference that can also dispatch its EventVar.</summary>
    [Serializable]
    public class EventDispatcher : EventListener
    {
        public void Dispatch()
        {
            if (Event != null) Event.Dispatch();
            else Debug.LogWarning(GetType().Name + " has no asset (SetAsset points it at one): the dispatch is dropped");
        }
    }
}
