using System.Collections.Concurrent;
using System.Collections.Specialized;

namespace GARDENOR.Shared;

/// <summary>
/// A thread-safe dictionary that raises CollectionChanged (Reset, on the changing thread) when
/// entries are added or replaced through its indexer or TryAdd.
/// </summary>
public class GTObservableConcurrentDictionary<TKey, TValue> : ConcurrentDictionary<TKey, TValue>, INotifyCollectionChanged
{
    public event NotifyCollectionChangedEventHandler CollectionChanged;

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

    private bool Changed()
    {
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        return true;
    }
}
