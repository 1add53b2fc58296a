using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The mount registry and the preferences are process-wide singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ch.iterate.mountainduck.windows.Tests
{
    /// <summary>
    /// Points the support directory (the user's application data folder, XDG_CONFIG_HOME on Linux)
    /// to a temporary folder before any test runs, so preferences, sessions and mount folders are
    /// not written to the user's real folders; the folder is removed when the run ends.
    /// </summary>
    internal static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            string folder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            AppDomain.CurrentDomain.ProcessExit += (_, _) =>
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            };
        }
    }
}
