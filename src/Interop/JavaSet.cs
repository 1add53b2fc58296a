using System.Collections;
using System.Collections.Generic;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Typed view of a java.util.Set: Select enumerates any set, an instance enumerates its
    /// Source (none while Source is null).
    /// </summary>
    public class JavaSet<T> : IEnumerable<T>
    {
        public java.util.Set Source { get; set; }

        public int Count => Source?.size() ?? 0;

        public static IEnumerable<T> Select(java.util.Set set)
        {
            if (set == null)
            {
                yield break;
            }
            for (java.util.Iterator iterator = set.iterator(); iterator.hasNext();)
            {
                yield return (T)iterator.next();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Select(Source).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
