using System;
using System.IO;
using System.Linq;
using Ch.Cyberduck.Core.Refresh.Services;

namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// The program's images, embedded in its assembly. A name such as "dark/app-3" or "history" finds
/// the resource whose name ends in ".dark.app-3.png" (or .ico); art that is missing is the blank
/// placeholder.
/// </summary>
public class MountainDuckImageSource : IIconProviderImageSource
{
    public Stream GetStream(string name)
    {
        string Find(string key) => App.CurrentAssembly.GetManifestResourceNames().FirstOrDefault(r =>
            r.EndsWith(key + ".png", StringComparison.OrdinalIgnoreCase) || r.EndsWith(key + ".ico", StringComparison.OrdinalIgnoreCase));
        string resource = Find("." + name.Replace('/', '.').Replace('\\', '.')) ?? Find(".placeholder");
        return App.CurrentAssembly.GetManifestResourceStream(resource);
    }
}
