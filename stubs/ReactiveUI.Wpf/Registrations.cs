// Stand-in for ReactiveUI.WPF's platform registrations (package not served): view activation on
// Loaded/Unloaded, change notification for dependency properties, bool to Visibility conversion and
// the dispatcher as main thread scheduler. ReactiveUI's InitializeReactiveUI creates
// ReactiveUI.Wpf.Registrations from this assembly by name.
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Splat;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            // Unit tests run without the WPF runtime, so nothing that loads it is registered there.
            if (ModeDetector.InUnitTestRunner())
            {
                return;
            }
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            registerFunction(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));
            registerFunction(() => new BooleanToVisibilityTypeConverter(), typeof(IBindingTypeConverter));
            RxApp.MainThreadScheduler = new WaitForDispatcherScheduler(() => DispatcherScheduler.Current);
        }
    }
}

namespace ReactiveUI
{
    /// <summary>A FrameworkElement is active while it is loaded; a window ends it when closed.</summary>
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (view is not FrameworkElement element)
            {
                return Observable.Return(false);
            }
            IObservable<bool> loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true);
            IObservable<bool> unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false);
            if (element is Window window)
            {
                unloaded = unloaded.Merge(Observable.FromEventPattern(h => window.Closed += h, h => window.Closed -= h).Select(_ => false));
            }
            return loaded.Merge(unloaded).StartWith(element.IsLoaded).DistinctUntilChanged();
        }
    }

    /// <summary>Reports changes of a dependency property, found by name on the sender's type.</summary>
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            !beforeChanged && typeof(DependencyObject).IsAssignableFrom(type) && Find(type, propertyName) != null ? 4 : 0;

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            DependencyPropertyDescriptor descriptor = Find(sender.GetType(), propertyName);
            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                EventHandler handler = (_, _) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));
                descriptor.AddValueChanged(sender, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, handler));
            });
        }

        private static DependencyPropertyDescriptor Find(Type type, string propertyName) =>
            DependencyPropertyDescriptor.FromName(propertyName, type, type);
    }

    /// <summary>true shows the element, false (or null) collapses it.</summary>
    public class BooleanToVisibilityTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            (fromType == typeof(bool) || fromType == typeof(bool?)) && toType == typeof(Visibility) ? 10 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is true ? Visibility.Visible : Visibility.Collapsed;
            return true;
        }
    }
}
