namespace ch.iterate.mountainduck.windows.Controller
{
    public partial class HistoryController
    {
        /// <summary>
        /// Removes every history entry. The collection's change notification rebuilds the submenu.
        /// </summary>
        public Command ClearCommand => clearCommand ??= new Command(() => Backing.clear());
    }
}
