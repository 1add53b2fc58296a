/*
 * Autostart preferences page that, while active, ties a login-item checkbox and a settings button
 * to an AutostartViewModel and runs the model's Load command whenever a model is assigned. Every
 * binding goes through the activation callback, so all are removed when the view deactivates.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Interaction logic for AutostartView.xaml
    /// </summary>
    public partial class AutostartView : AutostartViewBase
    {
        public AutostartView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // The checkbox can be clicked only while the model's Enabled is true.
                d(this.OneWayBind(this.ViewModel, vm => vm.Enabled, v => v.EnableLoginItem.IsEnabled));
                d(this.Bind(this.ViewModel, vm => vm.EnableLoginItem, v => v.EnableLoginItem.IsChecked));
                d(this.BindCommand(this.ViewModel, vm => vm.OpenSettings, v => v.OpenSettings));
                // Subscribing starts each new model's Load; Switch drops the previous model's run,
                // and a null model never calls Load.
                d(this.WhenAnyValue(v => v.ViewModel)
                    .Select(vm => Observables.OrEmpty(vm?.Load.Execute())).Switch()
                    .Subscribe());
            });
        }
    }

    public abstract class AutostartViewBase : ReactiveUserControl<AutostartViewModel>
    {
    }
}
