// Stand-in for the SmartData library's interfaces (SmartData.Interfaces), written from the generated
// SmartData classes in src/: each interface has exactly the members those classes implement explicitly;
// the others are markers.
using System;
using Sigtrap.Relays;

namespace SmartData.Interfaces
{
    public interface ISmartObject { }
    public interface ISmartRef { }
    public interface ISmartAutoBinder { }
    public interface ISmartEventDispatcher { }
    public interface ISmartEvent<T> { }
    public interface ISmartVar<T> { }
    public interface ISmartConst<T> { }
    public interface ISmartDataWriter<T> { }
    public interface ISmartDataSet<T> { }
    public interface ISmartSetRefReader<T> { }
    public interface ISmartMulti<T, TVar> { }

    public interface ISmartData<T>
    {
        T value { get; }
    }

    public interface ISmartMulti<TVar>
    {
        TVar this[int index] { get; }
    }

    public interface ISmartMultiBindable<TListener>
    {
        IRelayBinding BindListener(TListener listener, int index, bool callNow);
    }

    public interface ISmartMultiAutoBinder
    {
        void RequestCtorAutoBinding(ISmartRef r, int index);
    }

    public interface ISmartSet<T>
    {
        int count { get; }
        T this[int index] { get; }
        IRelayLink<T, bool> relay { get; }
        IRelayBinding BindListener(Action listener);
        IRelayBinding BindListener(Action<T, bool> listener);
    }

    public interface ISmartSetWriter<T>
    {
        T this[int index] { get; set; }
        bool Add(T element, bool allowDuplicates);
        bool Remove(T element);
    }

    public interface ISmartSetWriter
    {
        bool RemoveAt(int index);
    }
}
