using System.Collections.Generic;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Typed enumeration of a java.util.List in list order.
    /// </summary>
    public static class JavaList<T>
    {
        public static IEnumerable<T> Select(java.util.List list)
        {
            for (int i = 0; i < list.size(); i++)
            {
                yield return (T)list.get(i);
            }
        }
    }
}
