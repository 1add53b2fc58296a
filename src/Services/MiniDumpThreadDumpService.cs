/*
 * Writes a minidump of the running process into the application support directory when a thread
 * dump is requested. dump derives the file name and hands it to MiniDump.CreateMiniDump, which
 * writes the dump with MiniDumpWriteDump and deletes the file again if writing fails. Failures are
 * logged, not thrown.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.service;
using org.apache.logging.log4j;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.Diagnostics.Debug;

namespace ch.iterate.mountainduck.windows.Services
{
    public class MiniDumpThreadDumpService : ThreadDumpService
    {
        // Logger
        private static readonly Logger logger = LogManager.getLogger(typeof(MiniDumpThreadDumpService).FullName);

        public void dump()
        {
            // The file name is the application.name preference lowercased with spaces removed, so
            // "My App" gives myapp.dmp. FileMode.Create overwrites the file on each dump.
            Local file = LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
                string.Concat(PreferencesFactory.get().getProperty("application.name").ToLower().Replace(" ", ""), ".dmp"));
            try
            {
                MiniDump.CreateMiniDump(file.getAbsolute());
            }
            catch (Exception e)
            {
                logger.warn($"Failure writing MiniDump to {file.getAbsolute()}", e);
            }
        }

        private static class MiniDump
        {
            [SecurityCritical, HandleProcessCorruptedStateExceptions]
            public unsafe static void CreateMiniDump(string path)
            {
                Process proc = Process.GetCurrentProcess();
                // Records the calling thread and the exception currently being handled, if any.
                // ClientPointers true marks these pointers as addresses in the dumped process,
                // which is this one.
                MINIDUMP_EXCEPTION_INFORMATION exceptionInfo = new()
                {
                    ThreadId = PInvoke.GetCurrentThreadId(),
                    ExceptionPointers = (EXCEPTION_POINTERS*)System.Runtime.InteropServices.Marshal.GetExceptionPointers(),
                    ClientPointers = true
                };
                try
                {
                    using (FileStream fs = new(path, FileMode.Create))
                    {
                        if (!PInvoke.MiniDumpWriteDump(proc.SafeHandle, unchecked((uint)proc.Id), fs.SafeFileHandle,
                            MINIDUMP_TYPE.MiniDumpNormal, exceptionInfo,
                            default, default))
                        {
                            // The parameterless Win32Exception takes its code from the last Win32
                            // error.
                            throw new System.ComponentModel.Win32Exception();
                        }
                        fs.Flush();
                    }
                }
                catch (Exception e)
                {
                    // Write errors end here: the partial file is removed and the error is not
                    // rethrown to dump.
                    logger.error($"Failure creating minidump file: {e.Message}", e);
                    try
                    {
                        // Delete MiniDump file if the process cannot be written.
                        File.Delete(path);
                    }
                    catch (Exception e2)
                    {
                        logger.error($"Failure deleting minidump file: {e2.Message}", e2);
                    }
                }
            }
        }
    }
}
