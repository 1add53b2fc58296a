using System;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.updater;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Ch.Cyberduck.Core.TaskDialog;
using Microsoft.Extensions.DependencyInjection;
using Windows.Win32.UI.Controls;

namespace ch.iterate.mountainduck.windows.Updater
{
    /// <summary>
    /// Leads the user to an update the checker found: asks whether to download it and opens the
    /// download page when agreed. RegisterUpdater makes the container hand out the core's periodic
    /// checker with this handler added first.
    /// </summary>
    public class WizardUpdateChecker : UpdateChecker.Handler
    {
        private readonly IDialogService dialog;
        private readonly IDispatch dispatch;
        private readonly Preferences preferences;

        public WizardUpdateChecker(IDialogService dialog, IDispatch dispatch, Preferences preferences)
        {
            this.dialog = dialog;
            this.dispatch = dispatch;
            this.preferences = preferences;
        }

        public static IServiceCollection RegisterUpdater(IServiceCollection services)
        {
            return services.AddSingleton(s =>
            {
                PeriodicUpdateChecker checker = PeriodicUpdateCheckerFactory.get(s.GetRequiredService<ch.cyberduck.core.Controller>());
                checker.addHandler(new WizardUpdateChecker(s.GetRequiredService<IDialogService>(), s.GetRequiredService<IDispatch>(), s.GetRequiredService<Preferences>()));
                return checker;
            });
        }

        /// <summary>
        /// Leaves the update to the other handlers as well, so the menu entry and notification
        /// still show it.
        /// </summary>
        public bool handle(UpdateChecker.Update item)
        {
            dispatch.InvokeAsync(() =>
            {
                // The first custom button answers 0.
                if ((int)dialog.Show(IntPtr.Zero, false, preferences.getProperty("application.name"), TaskDialogIcon.Information,
                        string.Format(MainStrings.Localize("Update to {0}"), item.getVersion()), null,
                        commonButtons: TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON,
                        customButtons: new[] { MainStrings.Localize("Download") }).Button == 0)
                {
                    BrowserLauncherFactory.get().open(preferences.getProperty("website.home"));
                }
            });
            return false;
        }
    }
}
