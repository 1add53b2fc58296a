/*
 * Lets the user create a vault inside a selected folder of a mounted filesystem through a dialog,
 * then runs the creation as a background worker on the controller. withWindow records a native
 * window handle that create uses as the dialog's owner, so it takes effect only if it is called
 * before create.
 */
using System;
using ch.iterate.mountainduck.windows.Extensions;
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.vault;
using ch.cyberduck.core.worker;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.windows.ViewModels;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Views;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ch.iterate.mountainduck.windows.Services;

using Controller = ch.cyberduck.core.Controller;

public class VaultController : VaultService, WindowAwareService
{
    private readonly Controller controller;
    private nint? windowParent;

    public VaultController(Controller c)
    {
        controller = c;
    }

    /// <summary>
    /// Accepts the handle boxed as a Java Integer or Long, or as a native integer; any other type
    /// leaves the earlier handle in place.
    /// </summary>
    void WindowAwareService.withWindow(Object window)
    {
        if (window is java.lang.Integer intHandle)
        {
            windowParent = new IntPtr(intHandle.intValue());
        }
        else if (window is java.lang.Long longHandle)
        {
            windowParent = new IntPtr(longHandle.longValue());
        }
        else if (window is nint ptr)
        {
            windowParent = ptr;
        }
    }

    public void create(Filesystem fs, Path selected, VaultService.Callback callback)
    {
        // The dialog must be built on the WPF UI thread, so calls from other threads re-run create
        // there and wait for that call to return.
        if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
        {
            Application.Current.Dispatcher.Invoke(() => create(fs, selected, callback));
            return;
        }
        CreateVaultWindow window = new();
        NewVaultViewModel vaultModel = (NewVaultViewModel) window.DataContext;
        Location loc = (Location) fs.getFeature(typeof(Location));
        // Without a Location feature or without regions, the empty set is used, which disables
        // region selection.
        vaultModel.JavaRegions.Source = (loc != null ? loc.getLocations(selected) : null) ?? java.util.Collections.emptySet();
        // Regions are offered only when the vault is created directly at the filesystem root.
        vaultModel.UseRegions = vaultModel.JavaRegions.Count > 0
            && selected.isRoot();
        vaultModel.Regions.Reset();
        if (vaultModel.UseRegions)
        {
            Location.Name defaultRegion = (loc != null ? loc.getDefault(selected) : null) ?? Location.unknown;
            // The first region becomes the selection unless one matching the default appears; with
            // regions eu and us and default us, the choice ends as us.
            foreach (Location.Name region in vaultModel.JavaRegions)
            {
                if (vaultModel.SelectedRegion == null)
                {
                    vaultModel.SelectedRegion = region;
                }
                if (defaultRegion.equals(region))
                {
                    vaultModel.SelectedRegion = region;
                }
            }
        }
        // The continuation runs only when showing the dialog completes normally; a faulted or
        // canceled task skips vault creation.
        window.ShowWithOwnerDialog(windowParent).ContinueWith(task =>
        {
            // A false or null dialog result counts as cancel.
            if (!task.Result.GetValueOrDefault())
            {
                // Canceled
                return;
            }
            // The vault directory is created under the selected path with the entered name, and
            // its passphrase credentials are marked as not saved.
            Path vault = new(selected, vaultModel.Name, java.util.EnumSet.of(AbstractPath.Type.directory));
            VaultCredentials credentials = new(vaultModel.Passphrase);
            credentials.setSaved(false);
            // The region identifier is passed only when regions were offered, otherwise null; the
            // master key and config file names and the UTF-8 encoded pepper come from the host's
            // preferences.
            controller.background(new WorkerBackgroundAction(controller, fs.getPool(),
                new FilesystemCreateVaultWorker(fs.getOperations(), vaultModel.UseRegions ? vaultModel.SelectedRegion.getIdentifier() : null, credentials,
                    VaultFactory.@get(vault, HostPreferencesFactory.@get(fs.getHost()).getProperty("cryptomator.vault.masterkey.filename"), HostPreferencesFactory.@get(fs.getHost()).getProperty("cryptomator.vault.config.filename"), System.Text.Encoding.UTF8.GetBytes(HostPreferencesFactory.@get(fs.getHost()).getProperty("cryptomator.vault.pepper"))), callback)));
        }, TaskContinuationOptions.OnlyOnRanToCompletion);
    }
}
