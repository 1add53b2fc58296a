namespace ch.iterate.mountainduck.windows.ViewModels
{
    /// <summary>
    /// Login options of a bookmark editor. The editor offers no option beyond the bookmark's own
    /// fields, so this holds nothing yet; it is handed to the editor's view model as is.
    /// </summary>
    public class LoginOptionsWrapper
    {
    }
}
