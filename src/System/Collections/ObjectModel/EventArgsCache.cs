/*
 * Shared, preallocated argument instances for Count and indexer ("Item[]") property changes and
 * for collection resets, so notifications can reuse them instead of allocating new ones.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Collections.ObjectModel
{
    internal static class EventArgsCache
    {
        internal static readonly PropertyChangedEventArgs CountPropertyChanged = new PropertyChangedEventArgs("Count");
        internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new PropertyChangedEventArgs("Item[]");
        internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }
}
