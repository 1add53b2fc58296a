using System;
using System.Threading;
using MountainDuck.Interfaces;
using org.apache.logging.log4j;
using Windows.Win32;
using Windows.Win32.System.Com;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Start of the program. The first instance takes the single-instance mutex and runs the app,
    /// which hands its own arguments on in the same way once it has started.
    /// A later start hands its arguments to the running instance and ends:
    /// no argument calls NewInstance; "--query NAME" QueryProperty; "--set NAME VALUE"
    /// SetProperty; any other argument goes to UrlHandler and, when that does not handle it, to
    /// QuickConnect.
    /// </summary>
    public static class Program
    {
        private static readonly Logger Log = LogManager.getLogger("Program");

        /// <summary>
        /// Name under which the running instance is found in the running object table, one per
        /// user session.
        /// </summary>
        public static IMoniker AppMoniker()
        {
            string name = $"{typeof(Program).Assembly.GetName().Name}.{typeof(IMountainDuckApplication).GUID:N}";
            PInvoke.CreateItemMoniker("!", name, out IMoniker moniker).ThrowOnFailure();
            return moniker;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Mutex startSignal = new Mutex(true, $@"Local\{typeof(Program).Assembly.GetName().Name}", out bool createdNew);
            if (createdNew)
            {
                App.Main(startSignal);
                return;
            }
            startSignal.Dispose();
            IMountainDuckApplication running = FindRunningInstance();
            if (running == null)
            {
                return;
            }
            HandOver(running, args);
        }

        private static IMountainDuckApplication FindRunningInstance()
        {
            try
            {
                PInvoke.GetRunningObjectTable(0, out IRunningObjectTable rot).ThrowOnFailure();
                rot.GetObject(AppMoniker(), out object instance);
                return (IMountainDuckApplication)instance;
            }
            catch (Exception e)
            {
                Log.warn("Running instance not found", e);
                return null;
            }
        }

        internal static void HandOver(IMountainDuckApplication running, string[] args)
        {
            if (args.Length == 0)
            {
                running.NewInstance();
            }
            else if (args[0] == "--query" && args.Length == 2)
            {
                running.QueryProperty(args[1]);
            }
            else if (args[0] == "--set" && args.Length == 3)
            {
                running.SetProperty(args[1], args[2]);
            }
            else
            {
                foreach (string argument in args)
                {
                    if (!running.UrlHandler(argument))
                    {
                        running.QuickConnect(argument);
                    }
                }
            }
        }
    }
}
