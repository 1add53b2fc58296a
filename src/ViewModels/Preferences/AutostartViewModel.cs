/*
 * Wraps the Windows startup task "AppAutoStart" for a preferences page. Running Load fetches the
 * task, and each result, or Invalid after a failure, is wrapped in a StartupTaskViewModel. One
 * published stream carries these wrappers and sets AppAutoStartTask, Enabled and EnableLoginItem.
 * EnableLoginItem follows the Enabled value of the latest wrapper. Writing it goes to that
 * wrapper, which asks Windows to enable or disable the task and then raises a change so the state
 * is read again.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using ch.cyberduck.core.local;
using org.apache.logging.log4j;
using ReactiveUI;
using Windows.ApplicationModel;
using Windows.Foundation;

namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    public partial class AutostartViewModel : ReactiveObject
    {
        private static readonly Logger Logger = LogManager.getLogger("AutostartViewModel");

        public partial class StartupTaskViewModel : ReactiveObject
           {
               /// <summary>
               /// Used when loading fails. With no task, Enabled reads null, and Enable or Disable
               /// fail inside their try blocks, which log the failure and raise a change.
               /// </summary>
               public static readonly StartupTaskViewModel Invalid = new StartupTaskViewModel(null);

               private readonly StartupTask task;

               /// <summary>
               /// Setting true requests enabling, while false and null both disable. The getter
               /// reads task.State each time, so it shows the outcome once a change is raised.
               /// </summary>
               public bool? Enabled
               {
                   get { return IsActive(task?.State); }
                   set
                   {
                       if (value == true)
                       {
                           Enable();
                       }
                       else
                       {
                           Disable();
                       }
                   }
               }

               public StartupTaskViewModel(StartupTask task)
               {
                   this.task = task;
               }

               /// <summary>
               /// Disables synchronously. The finally block raises the change whether or not the
               /// call failed, so a binding reads the real state again instead of keeping the
               /// toggled value.
               /// </summary>
               public void Disable()
               {
                   try
                   {
                       task.Disable();
                   }
                   catch (Exception e)
                   {
                       Logger.warn("Failed disabling StartupTask", e);
                   }
                   finally
                   {
                       RaiseEnabledChanged();
                   }
               }

               /// <summary>
               /// Enabling is asynchronous: the request is started here, and
               /// OnEnableLoginItemCompleted raises the change when it finishes. The catch raises
               /// it only when starting the request fails, because otherwise the callback does.
               /// </summary>
               public void Enable()
               {
                   try
                   {
                       task.RequestEnableAsync().Completed = OnEnableLoginItemCompleted;
                   }
                   catch (Exception e)
                   {
                       Logger.warn("Failed schedule enable StartupTask", e);
                       RaiseEnabledChanged();
                   }
               }

               private static bool? IsActive(StartupTaskState? state)
               {
                   if (state != null)
                   {
                       switch (state)
                       {
                           case StartupTaskState.Enabled:
                           case StartupTaskState.EnabledByPolicy:
                               return true;
                           case StartupTaskState.Disabled:
                               return false;
                           case StartupTaskState.DisabledByUser:
                           case StartupTaskState.DisabledByPolicy:
                           default:
                               return null;
                       }
                   }
                   return null;
               }

               /// <summary>
               /// GetResults rethrows any failure of the request so that it is logged. Either way
               /// the change is raised, and Enabled reads task.State again, which shows whether
               /// enabling took effect.
               /// </summary>
               private void OnEnableLoginItemCompleted(IAsyncOperation<StartupTaskState> asyncInfo, AsyncStatus asyncStatus)
               {
                   try
                   {
                       asyncInfo.GetResults();
                   }
                   catch (Exception e)
                   {
                       Logger.warn("Failed enabling StartupTask", e);
                   }
                   finally
                   {
                       RaiseEnabledChanged();
                   }
               }

               private void RaiseEnabledChanged()
               {
                   this.RaisePropertyChanged(nameof(Enabled));
               }
           }

        private readonly ObservableAsPropertyHelper<bool> enabled;

        public bool Enabled
        {
            get { return enabled.Value; }
        }

        private readonly ObservableAsPropertyHelper<bool?> enableLoginItem;

        /// <summary>
        /// Writes go through AppAutoStartTask, so the new value appears only after that wrapper
        /// raises its change.
        /// </summary>
        public bool? EnableLoginItem
        {
            get { return enableLoginItem.Value; }
            set { AppAutoStartTask.Enabled = value; }
        }

        public ReactiveCommand<Unit, StartupTask> Load { get; }

        public ReactiveCommand<Unit, Unit> OpenSettings { get; }

        private StartupTaskViewModel AppAutoStartTask { get; set; }

        public AutostartViewModel()
        {
            Load = ReactiveCommand.CreateFromTask(() => { return StartupTask.GetAsync("AppAutoStart").AsTask(); });

            OpenSettings = ReactiveCommand.Create(OnOpenSettings);

            // Successes and failures merge into one stream of wrappers. Publish with RefCount
            // shares a single subscription among the three consumers below, so each Load result is
            // wrapped once and all of them see the same instance.
            var task = Load.Select(s =>
                    {
                        return new StartupTaskViewModel(s);
                    })
                    .Merge(
                        Load.ThrownExceptions.Select(e =>
                        {
                            Logger.warn("Failure retrieving StartupTask AppAutoStart", e);
                            return StartupTaskViewModel.Invalid;
                        })).Publish()
                    .RefCount();

            task.BindTo(this, v => v.AppAutoStartTask);
            enabled = task.Select(v => v.Valid).ToProperty(this, nameof(Enabled), initialValue: false);

            // Switch drops the previous wrapper's Enabled changes when a new wrapper arrives, so
            // only the latest task drives EnableLoginItem.
            enableLoginItem = task.Select(s => s.WhenAnyValue(p => p.Enabled)).Switch()
                .ToProperty(this, nameof(EnableLoginItem), false);
        }

        private void OnOpenSettings()
        {
            // Opens a Windows Settings page through the ms-settings URI scheme.
            BrowserLauncherFactory.get().open("ms-settings:appsfeatures-app");
        }
    }
}
