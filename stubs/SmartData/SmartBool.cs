// Stand-in for the SmartData library's built-in bool types (SmartData.SmartBool[.Data]), written from the
// scripts' calls, not from the library's sources.
using System;
using SmartData.Abstract;
using SmartData.SmartBool.Data;
using UnityEngine;

namespace SmartData.SmartBool.Data
{
    public class BoolVar : SmartVar<bool>
    {
        [Serializable] public class BoolEvent : UnityEngine.Events.UnityEvent<bool> { }
    }

    public class BoolConst : SmartConst<bool> { }

    public class BoolMulti : SmartMulti<bool, BoolVar> { }
}

namespace SmartData.SmartBool
{
    [Serializable]
    public class BoolReader : SmartDataRefBase<bool, BoolVar, BoolConst, BoolMulti>
    {
        [SerializeField] BoolVar.BoolEvent _onUpdate;
        protected override Action<bool> GetUnityEventInvoke() => _onUpdate.Invoke;
    }

    [Serializable]
    public class BoolWriter : SmartDataRefWriter<bool, BoolVar, BoolConst, BoolMulti>
    {
        [SerializeField] BoolVar.BoolEvent _onUpdate;
        protected override Action<bool> GetUnityEventInvoke() => _onUpdate.Invoke;
        protected override void InvokeUnityEvent(bool value) => _onUpdate.Invoke(value);
    }
}
