/*
 * Gives each page the store and three Set overloads; the bool and int ones turn the value into
 * text and pass on the caller's name, so only the string overload stores and notifies.
 */
using System.Runtime.CompilerServices;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    /// <summary>
    /// Base of preferences pages whose properties read and write one setting each.
    /// </summary>
    public abstract class PreferencesPageViewModel : ReactiveObject
    {
        protected PreferencesPageViewModel(ch.cyberduck.core.preferences.Preferences preferences)
        {
            Preferences = preferences;
        }

        protected ch.cyberduck.core.preferences.Preferences Preferences { get; }

        /// <summary>
        /// CallerMemberName fills property with the calling member, so Set inside DebugLogging's
        /// setter raises a change named DebugLogging.
        /// </summary>
        protected void Set(string key, string value, [CallerMemberName] string property = null)
        {
            Preferences.setProperty(key, value);
            this.RaisePropertyChanged(property);
        }

        protected void Set(string key, bool value, [CallerMemberName] string property = null)
        {
            Set(key, value ? "true" : "false", property);
        }

        protected void Set(string key, int value, [CallerMemberName] string property = null)
        {
            Set(key, value.ToString(), property);
        }
    }
}
