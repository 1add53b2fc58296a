using System;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Controller
{
    /// <summary>
    /// Base of the tray program's controllers: the application, its preferences and a logger, and
    /// disposal that subclasses extend through OnDispose. Dispose runs OnDispose once.
    /// </summary>
    public abstract class AppController : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// The running application.
        /// </summary>
        public App App => (App)System.Windows.Application.Current;

        public virtual Logger Log { get; } = LogManager.getLogger("AppController");

        /// <summary>
        /// The preferences current in PreferencesFactory, read at each access.
        /// </summary>
        public ch.cyberduck.core.preferences.Preferences Preferences => ch.cyberduck.core.preferences.PreferencesFactory.get();

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            OnDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases what the controller holds; managed is true when called from Dispose.
        /// </summary>
        protected virtual void OnDispose(bool managed)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"Dispose {GetType().Name}");
            }
        }
    }
}
