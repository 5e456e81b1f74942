// Stand-in for the SmartData library's components (SmartData.Abstract: ReadSmartBase, WriteSmartBase,
// WriteSetBase), written from the generated components in src/SmartData, not from the library's sources.
using UnityEngine;

namespace SmartData.Abstract
{
    /// <summary>Holds one reference; while enabled, each change of the asset raises the reference's UnityEvent.</summary>
    public abstract class ReadSmartBase<TRef> : MonoBehaviour where TRef : SmartRefBase, new()
    {
        public TRef reference = new TRef();

        protected void OnEnable() { reference?.ListenUnityEvent(true); }

        protected void OnDisable() { reference?.ListenUnityEvent(false); }
    }

    /// <summary>Holds one writer reference of a T value.</summary>
    public abstract class WriteSmartBase<T, TRef> : ReadSmartBase<TRef> where TRef : SmartRefBase, new() { }

    /// <summary>Holds one writer reference of a set of T.</summary>
    public abstract class WriteSetBase<T, TRef> : ReadSmartBase<TRef> where TRef : SmartRefBase, new() { }
}
