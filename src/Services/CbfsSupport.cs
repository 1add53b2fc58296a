/*
 * Checks the installed virtual file system driver and the support package version recorded in the
 * registry, and installs the bundled support MSI when they are missing or too old. Installation
 * runs under a static lock so that only one thread in the process installs at a time. It can first
 * ask the user on the UI thread, and it runs either with Windows Installer's normal interface or
 * with that interface suppressed. The explicit ICbfsSupport.Setup applies the runtime license,
 * installs when the driver is older than the referenced library, and initializes the driver once
 * per process.
 */
using System;
using System.Threading;
using Ch.Cyberduck.Core.TaskDialog;
using Ch.Iterate.Mountainduck.Fs.Cbfs;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.windows.Extensions;
using Windows.Win32;
using Microsoft.Win32;
using Ch.Cyberduck.Core;
using System.Security.Principal;
using org.apache.logging.log4j;
using Windows.Win32.Foundation;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32.System.Com;
using Windows.Win32.System.Environment;
using System.IO;
using Windows.Win32.System.ApplicationInstallationAndServicing;
using System.Windows.Threading;

namespace ch.iterate.mountainduck.windows.Services;

public class CbfsSupport : ICbfsSupport
{
    private static readonly Logger Log = LogManager.getLogger(typeof(CbfsSupport));

    /// <summary>
    /// Minimum support package version checked by the parameterless RequiresUpdate.
    /// </summary>
    private static readonly Version NativityVersion = new("2.0.4");

    private readonly string applicationName;
    private readonly IDialogService dialog;
    private readonly Dispatcher dispatcher;
    private readonly Preferences preferences;
    private readonly ApplicationResourcesFinder resources;

    /// <summary>
    /// syncLock guards installation and the one-time Initialize across all instances; s_initialized
    /// is only read and set while it is held.
    /// </summary>
    private static readonly object syncLock = new object();
    private static bool s_initialized = false;

    public CbfsSupport(IDialogService dialog, Dispatcher dispatcher, Preferences preferences)
    {
        this.dialog = dialog;
        this.dispatcher = dispatcher;
        this.preferences = preferences;
        resources = ApplicationResourcesFinderFactory.get();
        applicationName = preferences.getProperty("application.name");
    }

    /// <summary>
    /// A driver that is not installed or cannot be queried yields false, so only an older installed
    /// version counts as needing an update.
    /// </summary>
    public bool RequiresCbfsUpdate(Version cbfsVersion)
    {
        if (FindCbfsVersion(out Version? version) && version < cbfsVersion)
        {
            return true;
        }
        return false;
    }

    public bool RequiresNativityUpdate(Version nativityVersion)
    {
        if (FindNativityVersion(out Version? version) && version < nativityVersion)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as RequiresNativityUpdate, but against the built-in NativityVersion: with 2.0.3
    /// installed it returns true, and with no registry entry it returns false.
    /// </summary>
    public bool RequiresUpdate()
    {
        if (FindNativityVersion(out Version? version) && NativityVersion > version)
        {
            return true;
        }
        return false;
    }

    public bool RequiresUpdate(Version nativityVersion, Version cbfsVersion)
    {
        return RequiresNativityUpdate(nativityVersion) || RequiresCbfsUpdate(cbfsVersion);
    }

    public void Setup(bool interactive)
    {
        // A re-entrant call on a thread that already holds the lock proceeds without taking it
        // again.
        using var lockDispose = new CbfsLock(syncLock);
        if (!lockDispose.Entered)
            throw new ConnectionCanceledException("Acquiring support lock.");

        // The question is asked on the dispatcher thread and blocks until it is answered;
        // declining cancels with ConnectionCanceledException before anything is installed.
        if (interactive && !dispatcher.Invoke(RunDialog))
        {
            throw new ConnectionCanceledException();
        }
        WIN32_ERROR result = interactive ? Setup() : InstallQuiet();
        switch (result)
        {
            // Success codes that only ask for a reboot or restart still count as a completed
            // install.
            case WIN32_ERROR.ERROR_SUCCESS:
            case WIN32_ERROR.ERROR_SUCCESS_REBOOT_INITIATED:
            case WIN32_ERROR.ERROR_SUCCESS_REBOOT_REQUIRED:
            case WIN32_ERROR.ERROR_SUCCESS_RESTART_REQUIRED:
                break;
            default:
                {
                    throw new LocalAccessDeniedException($"Failure installing support package: {result}");
                }
        }
    }

    void ICbfsSupport.Setup(callback.CBFSConnect.Cbfs cbfs)
    {
        // Ensure that the installed driver matches the latest version.
        ApplyLicense(cbfs);
        // The version of the referenced library assembly is the minimum driver version accepted.
        Version cbfsVersion = typeof(callback.CBFSConnect.Cbfs).Assembly.GetName().Version!;
        using var lockDispose = new CbfsLock(syncLock);
        if (!GetCbfsDriverVersion(cbfs, out Version driverVersion) || driverVersion < cbfsVersion)
        {
            Setup(true);
        }
        // Initialize runs at most once per process, guarded by s_initialized under syncLock.
        if (!s_initialized)
        {
            cbfs.Initialize(preferences.getProperty("wix.support.upgradecode"));
            s_initialized = true;
        }
    }

    /// <summary>
    /// Must be applied before querying or initializing the driver, and both FindCbfsVersion and the
    /// explicit Setup do that first.
    /// </summary>
    private void ApplyLicense(callback.CBFSConnect.Cbfs cbfs)
    {
        cbfs.RuntimeLicense = "CBFS_RUNTIME_LICENSE_PLACEHOLDER";
    }

    private bool FindCbfsVersion([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Version cbfsVersion)
    {
        callback.CBFSConnect.Cbfs? cbfs = null;
        try
        {
            // In order to be able to determine the currently installed version of the platform driver, one must first create an instance of callback.CBFSConnect.Cbfs type.
            cbfs = new callback.CBFSConnect.Cbfs();
            ApplyLicense(cbfs);
            return GetCbfsDriverVersion(cbfs, out cbfsVersion);
        }
        catch (Exception)
        {
            // Any failure while creating the instance or querying it is treated as no driver
            // found.
            cbfsVersion = default!;
            return false;
        }
        finally
        {
            cbfs?.Dispose();
        }
    }

    private bool FindNativityVersion([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Version? nativityVersion)
    {
        // Reads the Version string value under HKLM\SOFTWARE\<application name>; a missing key, a
        // non-string value or an unparsable string all report not found.
        using var key = Registry.LocalMachine.OpenSubKey($"SOFTWARE\\{applicationName}");
        if (key == null)
        {
            nativityVersion = null;
            return false;
        }
        return Version.TryParse(key.GetValue("Version") as string, out nativityVersion);
    }

    private bool GetCbfsDriverVersion(callback.CBFSConnect.Cbfs fs, out Version driverVersion)
    {
        // The module version packs four 16-bit fields from most to least significant; for example,
        // 0x0002000000010005 becomes 2.0.1.5.
        long driverVersionNumber = fs.GetModuleVersion(preferences.getProperty("wix.support.upgradecode"), /* CBFS_MODULE_DRIVER */ 2);
        driverVersion = new Version(
            (int)(driverVersionNumber >> 48 & 0xFFFF),
            (int)(driverVersionNumber >> 32 & 0xFFFF),
            (int)(driverVersionNumber >> 16 & 0xFFFF),
            (int)(driverVersionNumber & 0xFFFF)
            );
        return driverVersionNumber != 0;
    }

    private unsafe WIN32_ERROR InstallQuiet()
    {
        HWND hWnd;
        // Turns off Windows Installer's UI for this process except for source-resolution prompts;
        // the finally block restores the previous level even if the install throws.
        INSTALLUILEVEL previousLevel = PInvoke.MsiSetInternalUI(INSTALLUILEVEL.INSTALLUILEVEL_NONE | INSTALLUILEVEL.INSTALLUILEVEL_SOURCERESONLY, &hWnd);
        try
        {
            return Setup();
        }
        finally
        {
            PInvoke.MsiSetInternalUI(previousLevel, &hWnd);
        }
    }

    /// <summary>
    /// Ask the user if he wants to install the missing components required.
    /// </summary>
    private bool RunDialog()
    {
        var result = dialog.Show(0, true, "Missing Driver", TaskDialogIcon.INFORMATION,
            "Install missing driver?",
            "Connect Modes \"Smart Sync\" and \"Online\" require a separate device driver and shell extension to work.",
            null, false, TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_YES_BUTTON | TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_NO_BUTTON);
        // Only an explicit Yes continues; No or closing the dialog returns false.
        return result.Button == MESSAGEBOX_RESULT.IDYES;
    }

    private WIN32_ERROR Setup()
    {
        // Installs the support MSI shipped in the Setup folder under the application resources,
        // named after the application, and returns Windows Installer's result code unchanged.
        return (WIN32_ERROR)PInvoke.MsiInstallProduct(System.IO.Path.Combine(resources.find().getAbsolute(), "Setup", $"{applicationName} Support.msi"), "ACTION=INSTALL");
    }

    /// <summary>
    /// Disposable guard for syncLock that supports re-entry: it releases the monitor only if its
    /// own constructor took it.
    /// </summary>
    ref struct CbfsLock
    {
        private object? @lock;
        public bool Entered { get; }

        public CbfsLock(object @lock)
        {
            // Writing to properties while prepared for dispose
            this.@lock = null;
            // acquired becomes Entered and gotLock decides whether this guard owns the monitor;
            // both are read in finally, so an exception during the wait still leaves the fields
            // consistent.
            bool acquired = false;
            bool gotLock = false;
            try
            {
                // If this thread already holds the monitor, Entered is true but the lock field
                // stays null, so Dispose will not release the outer holder's lock.
                if (acquired = Monitor.IsEntered(@lock))
                    return;  // Already have the lock
                // A busy lock is logged and then waited on without a timeout; an exception during
                // the wait is rethrown as ConnectionCanceledException.
                if (!(gotLock = Monitor.TryEnter(@lock)))
                {
                    if (CbfsSupport.Log.isDebugEnabled())
                    {
                        CbfsSupport.Log.debug("Setup Cbfs support package locked.");
                    }
                    try
                    {
                        // This waits on syncLock itself, which is the object every caller in this
                        // class passes.
                        Monitor.Enter(syncLock, ref gotLock);
                    }
                    catch (Exception e)
                    {
                        throw new ConnectionCanceledException(e);
                    }
                }
                acquired = gotLock;
            }
            finally
            {
                Entered = acquired;
                if (gotLock)
                    this.@lock = @lock;
            }
        }

        public void Dispose()
        {
            // Ensure we only ever clean up once
            if (Interlocked.Exchange(ref @lock, null) is { } lockObj)
            {
                // With using, Exit runs on the same thread that entered, as Monitor requires.
                Monitor.Exit(lockObj);
            }
        }
    }
}
