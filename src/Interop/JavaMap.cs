using System.Collections.Generic;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Typed enumeration of the entries of a java.util.Map in the map's order.
    /// </summary>
    public static class JavaMap<TKey, TValue>
    {
        public static IEnumerable<KeyValuePair<TKey, TValue>> Select(java.util.Map map)
        {
            for (java.util.Iterator iterator = map.entrySet().iterator(); iterator.hasNext();)
            {
                java.util.Map.Entry entry = (java.util.Map.Entry)iterator.next();
                yield return new KeyValuePair<TKey, TValue>((TKey)entry.getKey(), (TValue)entry.getValue());
            }
        }
    }
}
