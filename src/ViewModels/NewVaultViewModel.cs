using System.Collections.ObjectModel;
using ch.cyberduck.core.features;
using ch.iterate.mountainduck.windows.Interop;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.ViewModels
{
    /// <summary>
    /// Input of the create-vault dialog: folder name, passphrase and, at the root of a backend with
    /// regions, the region.
    /// </summary>
    public class NewVaultViewModel : ReactiveObject
    {
        private string name;
        private string passphrase;
        private Location.Name selectedRegion;
        private bool useRegions;

        public NewVaultViewModel()
        {
            Regions = new RegionList(JavaRegions);
        }

        /// <summary>
        /// The regions the backend offers, as its Java set.
        /// </summary>
        public JavaSet<Location.Name> JavaRegions { get; } = new JavaSet<Location.Name>();

        public string Name
        {
            get { return name; }
            set { this.RaiseAndSetIfChanged(ref name, value); }
        }

        public string Passphrase
        {
            get { return passphrase; }
            set { this.RaiseAndSetIfChanged(ref passphrase, value); }
        }

        /// <summary>
        /// The regions shown; Reset reads them again from JavaRegions.
        /// </summary>
        public RegionList Regions { get; }

        public Location.Name SelectedRegion
        {
            get { return selectedRegion; }
            set { this.RaiseAndSetIfChanged(ref selectedRegion, value); }
        }

        public bool UseRegions
        {
            get { return useRegions; }
            set { this.RaiseAndSetIfChanged(ref useRegions, value); }
        }

        public class RegionList : ObservableCollection<Location.Name>
        {
            private readonly JavaSet<Location.Name> source;

            public RegionList(JavaSet<Location.Name> source)
            {
                this.source = source;
            }

            public void Reset()
            {
                Clear();
                foreach (Location.Name region in source)
                {
                    Add(region);
                }
            }
        }
    }
}
