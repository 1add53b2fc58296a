using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Observable wrapper over a core collection. Changes made through the wrapper or directly on
    /// Source reach the listeners alike: items added or removed raise CollectionChanged, loading
    /// raises a reset, and an item changed in place raises PropertyChanged with that item as
    /// sender.
    /// </summary>
    public class CyberduckCollection<TCollection, T> : IReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged, CollectionListener
        where TCollection : Collection
    {
        public CyberduckCollection(TCollection source)
        {
            Source = source;
            source.addListener(this);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => Source.size();

        public TCollection Source { get; }

        public void Add(T item)
        {
            Source.add(item);
        }

        public bool Contains(T item)
        {
            return Source.contains(item);
        }

        public void Remove(T item)
        {
            Source.remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // A snapshot, so the collection may change while it is enumerated.
            foreach (object item in Source.toArray())
            {
                yield return (T)item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void CollectionListener.collectionLoaded()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void CollectionListener.collectionItemAdded(object item)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        void CollectionListener.collectionItemRemoved(object item)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        void CollectionListener.collectionItemChanged(object item)
        {
            PropertyChanged?.Invoke(item, new PropertyChangedEventArgs(null));
        }
    }
}
