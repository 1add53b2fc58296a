using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Items made from the items of a source collection, one per source item, kept in step with
    /// the source. An item is made once and kept while its source item stays; the order is the
    /// source's, or by the sort key when one is given. Any change of the source raises a reset.
    /// Each read or lookup first brings the items in step with the source, so a reader that hears
    /// of a change before this collection does still sees the source's current items.
    /// </summary>
    public class DerivedCyberduckCollection<TSource, T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly Func<TSource, T> factory;
        private readonly Func<TSource, string> sortKey;
        private readonly IEnumerable<TSource> source;
        private readonly object sync = new object();
        private Dictionary<TSource, T> items = new Dictionary<TSource, T>();
        private List<T> ordered = new List<T>();

        public DerivedCyberduckCollection(IEnumerable<TSource> source, Func<TSource, T> factory, Func<TSource, string> sortKey = null)
        {
            this.source = source;
            this.factory = factory;
            this.sortKey = sortKey;
            Update();
            if (source is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += Source_CollectionChanged;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The item made from the source item, or the default when there is none.
        /// </summary>
        public T Find(TSource key)
        {
            lock (sync)
            {
                Update();
                return items.TryGetValue(key, out T item) ? item : default;
            }
        }

        public T Find(Predicate<T> match)
        {
            lock (sync)
            {
                Update();
                return ordered.Find(match);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (sync)
            {
                Update();
                return ordered.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Update();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void Update()
        {
            lock (sync)
            {
                List<TSource> keys = sortKey == null ? source.ToList() : source.OrderBy(sortKey).ToList();
                Dictionary<TSource, T> updated = new Dictionary<TSource, T>();
                foreach (TSource key in keys)
                {
                    updated[key] = items.TryGetValue(key, out T item) ? item : factory(key);
                }
                items = updated;
                ordered = keys.ConvertAll(key => updated[key]);
            }
        }
    }
}
