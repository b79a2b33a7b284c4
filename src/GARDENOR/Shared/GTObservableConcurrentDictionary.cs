using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GARDENOR.Shared;

/// <summary>
/// A thread-safe dictionary that tells bound views when entries are added, replaced, removed or
/// cleared through its own members.
/// </summary>
public class GTObservableConcurrentDictionary<TKey, TValue> : ConcurrentDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
{
    public event NotifyCollectionChangedEventHandler CollectionChanged;
    public event PropertyChangedEventHandler PropertyChanged;

    public new TValue this[TKey key]
    {
        get => base[key];
        set
        {
            base[key] = value;
            Changed();
        }
    }

    public new bool TryAdd(TKey key, TValue value) => base.TryAdd(key, value) && Changed();

    public new void Clear()
    {
        base.Clear();
        Changed();
    }

    private bool Changed()
    {
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        return true;
    }
}
