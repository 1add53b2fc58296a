using System.Collections.Generic;
using System.ComponentModel;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Guards for property setters of view models.
    /// </summary>
    public static class ChangeExtensions
    {
        /// <summary>
        /// True when assigning value would change current, compared with the type's default
        /// equality.
        /// </summary>
        public static bool WouldChange<T>(this INotifyPropertyChanged source, T current, T value)
        {
            return !EqualityComparer<T>.Default.Equals(current, value);
        }
    }
}
