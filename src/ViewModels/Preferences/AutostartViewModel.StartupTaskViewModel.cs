namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    public partial class AutostartViewModel
    {
        public partial class StartupTaskViewModel
        {
            /// <summary>
            /// False for Invalid, the view model used when the startup task could not be retrieved.
            /// </summary>
            public bool Valid => task != null;
        }
    }
}
