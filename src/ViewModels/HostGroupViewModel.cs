/*
 * Groups the hosts of one label for the tray menu: both commands are built once on first use and
 * run each host's own command, and IsMounted is true when any host is mounted.
 */
using System.Collections.Generic;
using System.Linq;
using ch.iterate.mountainduck.windows.Services.Interfaces;

namespace ch.iterate.mountainduck.windows.ViewModels
{
    /// <summary>
    /// Submenu of one bookmark label. Connect mounts every host of the label that is not mounted,
    /// disconnect unmounts every mounted one.
    /// </summary>
    public class HostGroupViewModel : NotifyBase
    {
        private Command connectCommand;
        private Command disconnectCommand;

        public HostGroupViewModel(string label)
        {
            Label = label;
        }

        public Command ConnectCommand => connectCommand ??= new Command(() =>
        {
            // ToList takes the qualifying hosts before any command runs, so mount changes during
            // the loop do not alter which hosts are visited.
            foreach (HostViewModel host in Hosts.Where(h => h.CanConnect).ToList())
            {
                host.ConnectCommand.Execute(null);
            }
        });

        public Command DisconnectCommand => disconnectCommand ??= new Command(() =>
        {
            foreach (HostViewModel host in Hosts.Where(h => h.IsMounted).ToList())
            {
                host.DisconnectCommand.Execute(null);
            }
        });

        public List<HostViewModel> Hosts { get; } = new List<HostViewModel>();

        public bool IsMounted => Hosts.Any(h => h.IsMounted);

        public string Label { get; }

        /// <summary>
        /// IsMounted is computed from the hosts and has no setter, so a change notice has to come
        /// from here.
        /// </summary>
        public void MountStateChanged()
        {
            NotifyAll();
        }
    }
}
