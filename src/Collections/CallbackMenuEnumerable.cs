using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace ch.iterate.mountainduck.windows.Collections
{
    /// <summary>
    /// Menu items produced by a callback each time the menu enumerates them. Nested sequences
    /// (a part of the menu yielding its own entries) are flattened in place; strings are items.
    /// Changed makes the menu enumerate again, raised on the thread that created this instance.
    /// </summary>
    public class CallbackMenuEnumerable : IEnumerable, INotifyCollectionChanged
    {
        private readonly Func<IEnumerable> callback;
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        public CallbackMenuEnumerable(Func<IEnumerable> callback)
        {
            this.callback = callback;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void Changed()
        {
            if (dispatcher.CheckAccess())
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            else
            {
                dispatcher.InvokeAsync(Changed);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Flatten(callback()).GetEnumerator();
        }

        private static IEnumerable Flatten(IEnumerable items)
        {
            foreach (object item in items)
            {
                if (item is IEnumerable nested && item is not string)
                {
                    foreach (object child in Flatten(nested))
                    {
                        yield return child;
                    }
                }
                else
                {
                    yield return item;
                }
            }
        }
    }
}
