// Stand-in for the SmartData library's built-in int types (SmartData.SmartInt[.Data]), written from the
// scripts' calls, not from the library's sources.
using System;
using SmartData.Abstract;
using SmartData.SmartInt.Data;
using UnityEngine;

namespace SmartData.SmartInt.Data
{
    public class IntVar : SmartVar<int>
    {
        [Serializable] public class IntEvent : UnityEngine.Events.UnityEvent<int> { }
    }

    public class IntConst : SmartConst<int> { }

    public class IntMulti : SmartMulti<int, IntVar> { }
}

namespace SmartData.SmartInt
{
    [Serializable]
    public class IntReader : SmartDataRefBase<int, IntVar, IntConst, IntMulti>
    {
        [SerializeField] IntVar.IntEvent _onUpdate;
        protected override Action<int> GetUnityEventInvoke() => _onUpdate.Invoke;
    }

    [Serializable]
    public class IntWriter : SmartDataRefWriter<int, IntVar, IntConst, IntMulti>
    {
        [SerializeField] IntVar.IntEvent _onUpdate;
        protected override Action<int> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected override void InvokeUnityEvent(int value) => _onUpdate.Invoke(value);
    }
}
