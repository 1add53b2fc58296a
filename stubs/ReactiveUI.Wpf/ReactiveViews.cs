// Stand-in for ReactiveUI.WPF's ReactiveUserControl<TViewModel> and ReactiveWindow<TViewModel>
// (package not served): WPF elements that are IViewFor<TViewModel>, with ViewModel as a dependency
// property kept in step with DataContext.
using System.Windows;
using System.Windows.Controls;

namespace ReactiveUI
{
    /// <summary>
    /// Unlike ReactiveUI.WPF's ReactiveUserControl and ReactiveWindow, which also expose a
    /// BindingRoot property, neither class here has one.
    /// </summary>
    public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty = ReactiveViews.Register<TViewModel>(typeof(ReactiveUserControl<TViewModel>));

        public ReactiveUserControl() => ReactiveViews.Follow<TViewModel>(this);

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }
    }

    public class ReactiveWindow<TViewModel> : Window, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty = ReactiveViews.Register<TViewModel>(typeof(ReactiveWindow<TViewModel>));

        public ReactiveWindow() => ReactiveViews.Follow<TViewModel>(this);

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }
    }

    internal static class ReactiveViews
    {
        /// <summary>A new view model becomes the element's DataContext.</summary>
        public static DependencyProperty Register<TViewModel>(System.Type owner) => DependencyProperty.Register(
            "ViewModel", typeof(TViewModel), owner,
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).DataContext = e.NewValue));

        /// <summary>A DataContext of the view model's type becomes the ViewModel.</summary>
        public static void Follow<TViewModel>(FrameworkElement element) where TViewModel : class =>
            element.DataContextChanged += (s, e) =>
            {
                if (e.NewValue is TViewModel vm)
                {
                    ((IViewFor)s).ViewModel = vm;
                }
            };
    }
}
