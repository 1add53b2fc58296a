using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// INotifyPropertyChanged helper for view models: Notify names a property, NotifyAuto the
    /// calling property and NotifyAll every property at once (an empty name).
    /// </summary>
    public abstract class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The preferences current in PreferencesFactory, read at each access.
        /// </summary>
        protected ch.cyberduck.core.preferences.Preferences Preferences => ch.cyberduck.core.preferences.PreferencesFactory.get();

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyAll()
        {
            Notify(string.Empty);
        }

        protected void NotifyAuto([CallerMemberName] string propertyName = null)
        {
            Notify(propertyName);
        }
    }
}
