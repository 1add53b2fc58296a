/*
 * Enforces licensing: register checks a license, and if it is invalid it starts the base class's
 * shutdown countdown and offers Buy, Continue or Request trial in a task dialog. A license that
 * passes goes on to an upgrade check, whose failure callback starts the same countdown and shows
 * an upgrade dialog. ShutdownCallback is the callback handed to that countdown; its final dialog
 * shuts the app down unless a trial is requested. A trial request installs a trial key through
 * TrialCallback, which reports the expiry on success and shuts the app down on failure.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using ch.cyberduck.core.date;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.registration;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Ch.Cyberduck.Core.TaskDialog;
using org.apache.logging.log4j;
using Splat;
using Application = System.Windows.Application;

namespace ch.iterate.mountainduck.windows.Controller
{
    public class TrialController : AbstractShutdownTimer, ITrialService, ShutdownTimer
    {
        private readonly ch.cyberduck.core.Controller controller;
        private readonly IDialogService dialogService;
        private readonly IDispatch dispatch;
        private readonly Preferences preferences;

        /// <summary>
        /// Evaluated at construction; the direct cast throws if Application.Current is of another
        /// type.
        /// </summary>
        public App App { get; } = (App)Application.Current;

        public Logger Logger { get; } = LogManager.getLogger("TrialController");

        public TrialController(ch.cyberduck.core.Controller controller, IDispatch dispatch, IDialogService dialogService)
        {
            this.controller = controller;
            this.dispatch = dispatch;
            this.dialogService = dialogService;
            // Preferences come from the global factory rather than the constructor, and the nested
            // callbacks reuse this instance.
            preferences = PreferencesFactory.get();
        }

        public override void register(License license)
        {
            if (Logger.isInfoEnabled())
                Logger.info($"Registered to {license}");

            // Only a license that passes this chain goes on to the upgrade check, whose failures
            // are reported through DialogUpgradeLicenseVerifierCallback.
            var verifier = new LicenseVerifierChain(new LicenseVerifier[] { license });
            var upgrade = new UpgradeLicenseVerifier(license);
            if (verifier.verify(new DisabledLicenseVerifierCallback()))
                upgrade.verify(new DialogUpgradeLicenseVerifierCallback(this));
            else
            {
                // Hands ShutdownCallback to the base timer. The returned timeout supplies the
                // minutes shown in the dialog text.
                var timeout = register(new ShutdownCallback(this));
                // Button is read as the zero-based position in customButtons: 0 opens the purchase
                // page and 2 requests a trial. 1 (Continue) falls through, and nothing here
                // cancels the countdown.
                switch ((int)dialogService.Show(
                    hWndParent: 0,
                    enableParentWindow: false,
                    title: preferences.getProperty("application.name"),
                    icon: TaskDialogIcon.Warning,
                    mainInstruction: RegistrationStrings.MissingRegistration,
                    content: $"{RegistrationStrings.NoValidRegistrationKeyFoundPleasePurchaseALicense} {string.Format(RegistrationStrings.TheApplicationWillQuitInP1Minutes, timeout.toMinutes())}",
                    commonButtons: default,
                    customButtons: [RegistrationStrings.Buy, LicenseStrings.Localize("Continue"), RegistrationStrings.RequestTrial],
                    footerIcon: TaskDialogIcon.Information,
                    footer: $"<a href=\"{preferences.getProperty("website.buy")}\">{MainStrings.Help}</a>",
                    callback: (s, e) =>
                    {
                        // Handles clicks on the footer purchase link; every other dialog
                        // notification returns false.
                        if (e is TaskDialogHyperlinkClickedEventArgs click)
                        {
                            click.Open();
                            return true;
                        }
                        return false;
                    }
                ).Button)
                {
                    case 0:
                        BrowserLauncherFactory.get().open(preferences.getProperty("website.buy"));
                        break;
                    case 2:
                        Trial();
                        break;
                }
            }
        }

        /// <summary>
        /// Also called from ShutdownCallback when the user requests a trial in the final dialog.
        /// </summary>
        private void Trial()
        {
            new TrialKeyLicenseService(controller).install(new TrialCallback(this));
        }

        /// <summary>
        /// Receives upgrade verification failures for a license that passed the basic check.
        /// </summary>
        public class DialogUpgradeLicenseVerifierCallback : LicenseVerifierCallback
        {
            private readonly Preferences preferences;
            private readonly TrialController trialController;

            public DialogUpgradeLicenseVerifierCallback(TrialController trialController)
            {
                this.trialController = trialController;
                preferences = trialController.preferences;
            }

            public void failure(InvalidLicenseException failure)
            {
                // Starts the same shutdown countdown as an invalid license. Upgrade (index 0)
                // opens the upgrade page, and Continue does nothing further.
                var timeout = trialController.register(new ShutdownCallback(trialController));
                if (trialController.dialogService.Show(
                    hWndParent: 0,
                    enableParentWindow: false,
                    title: preferences.getProperty("application.name"),
                    icon: TaskDialogIcon.Warning,
                    mainInstruction: RegistrationStrings.Upgrade,
                    content: $"{failure.getDetail()} {string.Format(RegistrationStrings.TheApplicationWillQuitInP1Minutes, timeout.toMinutes())}",
                    commonButtons: default,
                    customButtons: [RegistrationStrings.Upgrade, LicenseStrings.Continue],
                    footerIcon: TaskDialogIcon.Information,
                    footer: $"<a href=\"{preferences.getProperty("website.buy")}\">{MainStrings.Help}</a>",
                    callback: (s, e) =>
                    {
                        if (e is TaskDialogHyperlinkClickedEventArgs click)
                        {
                            click.Open();
                            return true;
                        }
                        return false;
                    }
                ).Button == 0)
                {
                    BrowserLauncherFactory.get().open(preferences.getProperty("website.upgrade"));
                }
            }
        }

        public class ShutdownCallback : Callback
        {
            private readonly IAppService appService;
            private readonly ch.cyberduck.core.local.BrowserLauncher launcher;
            private readonly Preferences preferences;
            private readonly TrialController trialController;

            public ShutdownCallback(TrialController trialController)
            {
                this.trialController = trialController;
                preferences = trialController.preferences;

                // Services come from the Splat locator at construction, not from the controller.
                appService = Locator.Current.GetService<IAppService>();
                launcher = Locator.Current.GetService<ch.cyberduck.core.local.BrowserLauncher>();
            }

            public void done()
            {
                // Raises the dialog through dispatch rather than on the calling thread.
                trialController.dispatch.InvokeAsync(() =>
                {
                    // Taken just before Show, so the countdown measures time from when the dialog
                    // was requested.
                    var startTime = DateTime.Now;
                    var result = trialController.dialogService.Show(
                        hWndParent: 0,
                        enableParentWindow: false,
                        title: preferences.getProperty("application.name"),
                        icon: TaskDialogIcon.Warning,
                        mainInstruction: RegistrationStrings.MissingRegistration,
                        content: RegistrationStrings.NoValidRegistrationKeyFoundPleasePurchaseALicense,
                        customButtons: [RegistrationStrings.Buy, LocalizableStrings.Exit, RegistrationStrings.RequestTrial],
                        showProgressBar: true,
                        footerIcon: TaskDialogIcon.Information,
                        footer: $"<a href=\"{preferences.getProperty("website.buy")}\">{MainStrings.Help}</a>",
                        callback: (s, e) =>
                        {
                            if (e is TaskDialogCreatedEventArgs created)
                            {
                                // Progress is counted in 10 ms units: 120 s is 120000 ms / 10 =
                                // 12000, which fits the short range.
                                created.SetProgressBarRange(0, (short)(TimeSpan.FromSeconds(120).TotalMilliseconds / 10));
                            }
                            else if (e is TaskDialogTimerEventArgs timer)
                            {
                                // Elapsed time in the same units, so 45 s gives 4500. These timer
                                // events arrive only because enableCallbackTimer is set.
                                var position = (uint)((DateTime.Now - startTime).TotalMilliseconds / 10);
                                timer.SetProgressBarPosition(position);
                                // Once 120 s have passed, the callback clicks button 8 on the
                                // user's behalf.
                                if (position >= TimeSpan.FromSeconds(120).TotalMilliseconds / 10)
                                {
                                    timer.ClickButton(8);
                                }
                            }
                            else if (e is TaskDialogHyperlinkClickedEventArgs click)
                            {
                                click.Open();
                                return true;
                            }
                            return false;
                        }, enableCallbackTimer: true);
                    // Request trial returns before the shutdown below. Buy opens the purchase page
                    // first; then it, Exit and the timed click all shut the app down.
                    if ((int)result.Button == 2)
                    {
                        trialController.Trial();
                        return;
                    }
                    if ((int)result.Button == 0)
                    {
                        launcher.open(preferences.getProperty("website.buy"));
                    }
                    appService.ShutdownApp();
                });
            }
        }

        public class TrialCallback : TrialKeyLicenseService.Callback, LicenseVerifierCallback
        {
            private readonly IAppService appService;
            private readonly ch.cyberduck.core.local.BrowserLauncher launcher;
            private readonly Preferences preferences;
            private readonly TrialController trialController;

            public TrialCallback(TrialController trialController)
            {
                this.trialController = trialController;
                appService = Locator.Current.GetService<IAppService>();
                preferences = trialController.preferences;
                launcher = Locator.Current.GetService<ch.cyberduck.core.local.BrowserLauncher>();
            }

            /// <summary>
            /// Logs the detail and lets the user open the purchase page. The app shuts down
            /// whichever button is chosen.
            /// </summary>
            public void failure(InvalidLicenseException e)
            {
                trialController.Logger.warn("Invalid trial key. " + e.getDetail());
                if (trialController.dialogService.Show(
                    hWndParent: 0,
                    enableParentWindow: false,
                    title: preferences.getProperty("application.name"),
                    icon: TaskDialogIcon.Warning,
                    mainInstruction: LicenseStrings.NotAValidRegistrationKey,
                    content: e.getDetail(),
                    customButtons: [RegistrationStrings.Buy, LocalizableStrings.Exit],
                    footerIcon: TaskDialogIcon.Information,
                    footer: $"<a href=\"{preferences.getProperty("website.buy")}\">{MainStrings.Help}</a>",
                    callback: (s, x) =>
                    {
                        if (x is TaskDialogHyperlinkClickedEventArgs click)
                        {
                            click.Open();
                            return true;
                        }
                        return false;
                    }
                ).Button == 0)
                {
                    launcher.open(preferences.getProperty("website.buy"));
                }
                appService.ShutdownApp();
            }

            public void installed(License trial)
            {
                // unregister is called only when the installed key verifies; the expiry dialog
                // below is shown either way.
                if (trial.verify(new DisabledLicenseVerifierCallback()))
                {
                    trialController.unregister();
                }
                // The Expiry value is parsed as ISO 8601 and shown in the user's short date
                // format.
                var date = new ISO8601DateFormatter().parse(trial.getValue("Expiry"));
                // A single Continue command link and no common buttons; the result is not used.
                trialController.dialogService.Show(
                    hWndParent: 0,
                    enableParentWindow: false,
                    title: preferences.getProperty("application.name"),
                    icon: TaskDialogIcon.Information,
                    mainInstruction: trial.getEntitlement(),
                    content: string.Format(RegistrationStrings.YourTrialKeyWillExpireOnP1, UserDateFormatterFactory.get().getShortFormat(date.getTime())),
                    commonButtons: 0,
                    commandLinks: [LicenseStrings.Continue]
                );
            }
        }
    }
}
