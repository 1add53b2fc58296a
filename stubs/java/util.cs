// Stand-in for the java.util part of the Java runtime: the untyped collection interfaces as the
// core libraries expose them (Iterator, Collection, List, Set, Map, Comparator), implementations
// over .NET collections, Optional, EnumSet, Arrays, Collections, and TimeZone over the system's
// zones.
using System.Collections.Generic;

namespace java.util
{
    public interface Iterator
    {
        bool hasNext();
        object next();
        void remove();
    }

    public interface Comparator
    {
        int compare(object a, object b);
    }

    public interface Collection : java.lang.Iterable
    {
        int size();
        bool contains(object o);
        object[] toArray();
    }

    public interface List : Collection
    {
        object get(int index);
    }

    public interface Set : Collection
    {
    }

    public interface Map
    {
        object get(object key);
        Set keySet();
        Set entrySet();

        public interface Entry
        {
            object getKey();
            object getValue();
        }
    }

    /// <summary>Iterator over a snapshot of items; remove() takes the last item out of the owner.</summary>
    internal sealed class SnapshotIterator : Iterator
    {
        /// <summary>
        /// Iterates a copy taken when the iterator is made, so later changes to the owner neither
        /// show nor throw, unlike Java's fail-fast iterators.
        /// </summary>
        private readonly object[] items;
        private readonly System.Action<object> removeAction;
        private int index = -1;

        public SnapshotIterator(object[] items, System.Action<object> removeAction)
        {
            this.items = items;
            this.removeAction = removeAction;
        }

        public bool hasNext() => index + 1 < items.Length;

        public object next()
        {
            if (!hasNext())
            {
                // Java throws NoSuchElementException here; this stub throws
                // InvalidOperationException.
                throw new System.InvalidOperationException("No more elements");
            }
            return items[++index];
        }

        public void remove()
        {
            // A second remove() after one next() calls the remove action again, where Java throws
            // IllegalStateException.
            if (index < 0)
            {
                throw new System.InvalidOperationException("next() not called");
            }
            removeAction(items[index]);
        }
    }

    /// <summary>Common part of the collections: everything in terms of a .NET ICollection.</summary>
    public abstract class AbstractCollection : Collection, System.Collections.IEnumerable
    {
        protected abstract ICollection<object> Items { get; }

        public virtual int size() => Items.Count;
        public virtual bool contains(object o) => Items.Contains(o);
        public virtual bool add(object o)
        {
            Items.Add(o);
            return true;
        }
        public virtual bool remove(object o) => Items.Remove(o);
        public virtual void clear() => Items.Clear();
        public virtual object[] toArray()
        {
            var array = new object[Items.Count];
            Items.CopyTo(array, 0);
            return array;
        }
        public virtual Iterator iterator() => new SnapshotIterator(toArray(), o => remove(o));
        public System.Collections.IEnumerator GetEnumerator() => toArray().GetEnumerator();
    }

    public class ArrayList : AbstractCollection, List
    {
        private readonly List<object> list;

        public ArrayList() { list = new List<object>(); }
        public ArrayList(IEnumerable<object> items) { list = new List<object>(items); }

        protected override ICollection<object> Items => list;
        public virtual object get(int index) => list[index];
        public virtual void add(int index, object element) => list.Insert(index, element);
    }

    /// <summary>
    /// Iterates in insertion order, unlike java.util.HashSet, whose order is unspecified.
    /// </summary>
    public class HashSet : AbstractCollection, Set
    {
        // Insertion-ordered set: a .NET HashSet for membership plus a list for order.
        private readonly OrderedSet set = new OrderedSet();


        protected override ICollection<object> Items => set;
        public override bool add(object o) => set.AddItem(o);
    }

    /// <summary>Set keeping insertion order.</summary>
    internal sealed class OrderedSet : ICollection<object>
    {
        private readonly System.Collections.Generic.HashSet<object> members = new System.Collections.Generic.HashSet<object>();
        private readonly List<object> order = new List<object>();

        public bool AddItem(object o)
        {
            if (!members.Add(o))
            {
                return false;
            }
            order.Add(o);
            return true;
        }
        public int Count => order.Count;
        public bool IsReadOnly => false;
        public void Add(object item) => AddItem(item);
        public void Clear()
        {
            members.Clear();
            order.Clear();
        }
        public bool Contains(object item) => members.Contains(item);
        public void CopyTo(object[] array, int arrayIndex) => order.CopyTo(array, arrayIndex);
        public bool Remove(object item) => members.Remove(item) && order.Remove(item);
        public IEnumerator<object> GetEnumerator() => order.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => order.GetEnumerator();
    }

    /// <summary>A set of Java-style enum constants, iterated by ordinal.</summary>
    public sealed class EnumSet : HashSet
    {
        private EnumSet() { }

        public static EnumSet of(params java.lang.Enum[] values)
        {
            var set = new EnumSet();
            foreach (var value in values)
            {
                set.add(value);
            }
            return set;
        }

        public override Iterator iterator()
        {
            var items = toArray();
            System.Array.Sort(items, (a, b) => ((java.lang.Enum)a).ordinal().CompareTo(((java.lang.Enum)b).ordinal()));
            return new SnapshotIterator(items, o => remove(o));
        }
    }

    /// <summary>Map keeping insertion order (null keys allowed).</summary>
    public class HashMap : Map
    {
        private static readonly object NullKey = new object();
        private readonly Dictionary<object, object> values_ = new Dictionary<object, object>();
        private readonly List<object> order = new List<object>();


        private static object Key(object key) => key ?? NullKey;
        private static object Unkey(object key) => ReferenceEquals(key, NullKey) ? null : key;

        public object get(object key) => values_.TryGetValue(Key(key), out var v) ? v : null;
        public object put(object key, object value)
        {
            var k = Key(key);
            values_.TryGetValue(k, out var old);
            if (!values_.ContainsKey(k))
            {
                order.Add(k);
            }
            values_[k] = value;
            return old;
        }
        /// <summary>
        /// Returns a new copy rather than Java's live view backed by the map, so changes to it
        /// never reach the map.
        /// </summary>
        public Set keySet()
        {
            var set = new HashSet();
            foreach (var k in order)
            {
                set.add(Unkey(k));
            }
            return set;
        }
        public Set entrySet()
        {
            var set = new HashSet();
            foreach (var k in order)
            {
                set.add(new SimpleEntry(Unkey(k), values_[k]));
            }
            return set;
        }

        private sealed class SimpleEntry : Map.Entry
        {
            private readonly object key;
            private readonly object value;
            public SimpleEntry(object key, object value)
            {
                this.key = key;
                this.value = value;
            }
            public object getKey() => key;
            public object getValue() => value;
        }
    }

    public sealed class Optional
    {
        private static readonly Optional EMPTY = new Optional(null);
        private readonly object value;

        private Optional(object value) { this.value = value; }

        /// <summary>
        /// Java throws NullPointerException for null; this stub throws ArgumentNullException.
        /// </summary>
        public static Optional of(object value) => new Optional(value ?? throw new System.ArgumentNullException(nameof(value)));
        public static Optional empty() => EMPTY;
        public bool isPresent() => value != null;
        public object get() => value ?? throw new System.InvalidOperationException("No value present");
    }

    public static class Arrays
    {
        /// <summary>
        /// Copies into a growable ArrayList, where Java returns a fixed-size list backed by the
        /// array.
        /// </summary>
        public static List asList(params object[] items) => new ArrayList(items);
    }

    public static class Collections
    {
        /// <summary>
        /// A new mutable set on each call, where Java returns one shared immutable empty set.
        /// </summary>
        public static Set emptySet() => new HashSet();
    }

    /// <summary>A time zone by identifier (over the system's zones).</summary>
    public sealed class TimeZone
    {
        private readonly System.TimeZoneInfo zone;

        private TimeZone(System.TimeZoneInfo zone) { this.zone = zone; }

        /// <summary>The zone of that identifier, or UTC when it is unknown.</summary>
        public static TimeZone getTimeZone(string id)
        {
            try
            {
                return new TimeZone(System.TimeZoneInfo.FindSystemTimeZoneById(id));
            }
            catch (System.Exception e) when (e is System.TimeZoneNotFoundException || e is System.InvalidTimeZoneException || e is System.ArgumentException)
            {
                return new TimeZone(System.TimeZoneInfo.Utc);
            }
        }

        public static string[] getAvailableIDs()
        {
            var ids = new List<string>();
            foreach (var zone in System.TimeZoneInfo.GetSystemTimeZones())
            {
                ids.Add(zone.Id);
            }
            return ids.ToArray();
        }

        public string getID() => zone.Id;
    }
}
