using System;
using System.Reactive.Linq;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Helpers for observables that may be missing.
    /// </summary>
    public static class Observables
    {
        /// <summary>
        /// The source, or an observable that completes at once when the source is null.
        /// </summary>
        public static IObservable<T> OrEmpty<T>(IObservable<T> source)
        {
            return source ?? Observable.Empty<T>();
        }
    }
}
