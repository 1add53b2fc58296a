/*
 * Stores metadata blobs for local files in NTFS alternate data streams, one stream per key, named
 * by the key's string form. get, set and delete each lock on the file object. get and set wrap any
 * failure in a java.io.IOException, and delete does so only for failures after the stream lookup
 * succeeded. When the experimental lock-dump preference is on, the message is extended with the
 * processes that the Windows Restart Manager reports as using the file. set also asks Windows not
 * to update the file's access and write times for its handle before it rewrites the stream.
 */
using System;
using System.Buffers;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.i18n;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.sync.metadata;
using java.io;
using Microsoft.Win32.SafeHandles;
using org.apache.logging.log4j;
using Splat;
using Trinet.Core.IO.Ntfs;
using Windows.Win32;
using Windows.Win32.Foundation;
using System.Text;
using java.nio;
using Windows.Win32.System.RestartManager;
using java.util;

namespace ch.iterate.mountainduck.windows.Services;

public class AlternateStreamMetadataStorage : MetadataStorage
{
    /// <summary>
    /// Read once in the static constructor; when false, error messages carry no process list and no
    /// Restart Manager session is started.
    /// </summary>
    private static readonly bool lockDump;
    private static readonly Logger Log = LogManager.getLogger(typeof(AlternateStreamMetadataStorage).FullName);

    static AlternateStreamMetadataStorage()
    {
        // Resolves Preferences through the Splat locator, so a Preferences service must be
        // registered before this type is first used.
        lockDump = Locator.Current.GetService<Preferences>().getBoolean("fs.sync.metadata.cache.experimental.lockdump");
    }

    /// <summary>
    /// The storage keeps no state of its own, so opening returns the same instance and close and
    /// destroy do nothing.
    /// </summary>
    public MetadataStorage open()
    {
        return this;
    }

    public void close()
    {
    }

    public void destroy()
    {
    }

    /// <summary>
    /// Removes the stream named by key from the file. If looking up the stream throws, streamInfo
    /// is still null and the exception is not rethrown; only a failure after the lookup, such as in
    /// Delete, surfaces as an IOException with process details.
    /// </summary>
    public void delete(Object o, MetadataStorage.Key key)
    {
        ch.cyberduck.core.Local file = (ch.cyberduck.core.Local)o;
        // Locking on the Local instance serializes get, set and delete on that object within this
        // process; two different Local objects for the same path do not exclude each other.
        lock (file)
        {
            AlternateDataStreamInfo streamInfo = null;
            try
            {
                streamInfo = FileSystem.GetAlternateDataStream(file.getAbsolute(), key.ToString());
                streamInfo.Delete();
            }
            catch (Exception e)
            {
                String message = $"Unable to delete metadata {key} for {file}";
                if (streamInfo != null)
                {
                    // Prepare a more detailed message with more information
                    throw new java.io.IOException(FormatMessage(streamInfo, message), e);
                }
            }
        }
    }

    /// <summary>
    /// Returns the whole stream content wrapped in a heap ByteBuffer, or null when the file has no
    /// stream for this key.
    /// </summary>
    public java.nio.ByteBuffer get(Object o, MetadataStorage.Key key)
    {
        ch.cyberduck.core.Local file = (ch.cyberduck.core.Local)o;
        lock (file)
        {
            AlternateDataStreamInfo streamInfo = null;
            try
            {
                // A missing stream is not an error: this check lets control fall through to the
                // null return.
                if (FileSystem.AlternateDataStreamExists(file.getAbsolute(), key.ToString()))
                {
                    streamInfo = FileSystem.GetAlternateDataStream(file.getAbsolute(), key.ToString());
                    using (System.IO.MemoryStream stream = new())
                    using (var fileStream = streamInfo.OpenRead())
                    {
                        fileStream.CopyTo(stream);
                        return java.nio.ByteBuffer.wrap(stream.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                String message = $"Unable to retrieve metadata {key} for {file}";
                if (streamInfo != null)
                {
                    message = FormatMessage(streamInfo, message);
                }
                throw new java.io.IOException(message, e);
            }

            return null;
        }
    }

    /// <summary>
    /// Replaces the stream content with the value's backing array; the whole array is written from
    /// index 0, regardless of the buffer's position or limit.
    /// </summary>
    public void set(Object o, MetadataStorage.Key key, java.nio.ByteBuffer value)
    {
        ch.cyberduck.core.Local file = (ch.cyberduck.core.Local)o;
        lock (file)
        {
            AlternateDataStreamInfo streamInfo = null;
            try
            {
                // OpenOrCreate lets the first write for a key create the stream.
                streamInfo = FileSystem.GetAlternateDataStream(file.getAbsolute(), key.ToString(), System.IO.FileMode.OpenOrCreate);
                using (var fileStream = streamInfo.OpenWrite())
                {
                    // First attempt to disable updating timestamp for target path
                    this.disableTimestamps(fileStream.SafeFileHandle);
                    // Clean out previous content
                    fileStream.SetLength(0);
                    // Write data
                    fileStream.Write(value.array(), 0, value.array().Length);
                }
            }
            catch (Exception e)
            {
                String message = $"Unable to write metadata {key} for {file}";
                if (streamInfo != null)
                {
                    message = FormatMessage(streamInfo, message);
                }
                throw new java.io.IOException(message, e);
            }
        }
    }

    /// <summary>
    /// Enumerating keys is not offered; callers always get an IOException caused by
    /// UnsupportedException.
    /// </summary>
    public Set list(MetadataStorage.Key key)
    {
        throw new java.io.IOException(new UnsupportedException());
    }

    /// <summary>
    /// Inspect which processes are using current files or folders
    /// </summary>
    private static void AppendProcessesInUse(AlternateDataStreamInfo streamInfo, StringBuilder resultText)
    {
        // With lock dumping off, the message is returned unchanged.
        if (!lockDump)
        {
            return;
        }
        if (Log.isDebugEnabled())
        {
            Log.debug($"{resultText} - collect information about locking processes");
        }

        // Starts the process list on its own line below the original message.
        resultText.AppendLine();
        // The StringWriter writes straight into resultText, and the indented writer prefixes each
        // line at indent level 4, so the process list ends up appended to the caller's builder.
        using (System.IO.StringWriter stringWriter = new(resultText))
        using (System.CodeDom.Compiler.IndentedTextWriter writer = new(stringWriter) { Indent = 4 })
        {
            FormatProcessesInUse(streamInfo, writer);
        }
    }

    /// <summary>
    /// Builds the exception text: the given message, followed by the process list when lock dumping
    /// is on.
    /// </summary>
    private static String FormatMessage(AlternateDataStreamInfo streamInfo, String message)
    {
        System.Text.StringBuilder sb = new StringBuilder(message);
        AppendProcessesInUse(streamInfo, sb);
        return sb.ToString();
    }

    /// <summary>
    /// Inspect which processes are using current files or folders
    /// </summary>
    private static void FormatProcessesInUse(AlternateDataStreamInfo streamInfo, System.IO.TextWriter resultText)
    {
        WIN32_ERROR res;

        const int CCH_RM_SESSION_KEY = 32;
        // Restart Manager writes a session key of up to CCH_RM_SESSION_KEY characters plus a
        // terminating null into this buffer; the key itself is not used afterwards.
        Span<char> sessionKey = stackalloc char[1 + CCH_RM_SESSION_KEY];
        res = PInvoke.RmStartSession(out uint sessionHandle, Windows.Win32.Foundation.PWSTR.DangerousFromSpan(ref sessionKey));
        if (res != WIN32_ERROR.NO_ERROR)
        {
            resultText.WriteLine($"Failure starting RestartManager session: {res}");
            return;
        }

        try
        {
            // Both the stream path and the plain file path are registered, so a process holding
            // either one is reported.
            using var pResources = MemoryPool<PCWSTR>.Shared.Rent(2);
            pResources.Memory.Span[0] = PCWSTR.DangerousFromString(streamInfo.FullPath);
            pResources.Memory.Span[1] = PCWSTR.DangerousFromString(streamInfo.FilePath);

            // MemoryPool may rent a larger buffer than asked for, so the span is cut to the two
            // entries actually filled.
            var pnResources = pResources.Memory[..2];
            res = PInvoke.RmRegisterResources(sessionHandle, pnResources.Span, default, default);
            if (res != WIN32_ERROR.NO_ERROR)
            {
                resultText.WriteLine($"Failure registering RestartManager resources: {res:X8}");
                return;
            }

            // The first RmGetList call passes an empty buffer to learn the count. NO_ERROR then
            // means no process uses the resources, and ERROR_MORE_DATA means nProcInfoNeeded holds
            // how many entries to allocate.
            Span<RM_PROCESS_INFO> processInfo = default;

            res = PInvoke.RmGetList(sessionHandle, out uint nProcInfoNeeded, out uint nProcInfo, processInfo, out uint rebootReasons);
            if (res == WIN32_ERROR.NO_ERROR)
            {
                resultText.WriteLine("No locks found.");
                return;
            }
            if (res != WIN32_ERROR.ERROR_MORE_DATA)
            {
                resultText.WriteLine($"Failure getting list size: {res:X8}");
                return;
            }

            // Create an array to store the process results
            using var memoryOwner = MemoryPool<RM_PROCESS_INFO>.Shared.Rent((int)nProcInfoNeeded);
            nProcInfo = nProcInfoNeeded;

            // The list can change between the two calls; if the rented buffer is then too small,
            // this call fails and the failure line is written instead of a list.
            res = PInvoke.RmGetList(sessionHandle, out nProcInfoNeeded, out nProcInfo, memoryOwner.Memory.Span, out rebootReasons);
            if (res != WIN32_ERROR.NO_ERROR)
            {
                resultText.WriteLine($"Failure getting list: {res:X8}");
                return;
            }

            // nProcInfo now holds the count actually filled, which can be smaller than the rented
            // buffer, so only that many entries are printed.
            processInfo = memoryOwner.Memory[..(int)nProcInfo].Span;
            for (var i = 0; i < processInfo.Length; ++i)
            {
                ref RM_PROCESS_INFO info = ref processInfo[i];

                resultText.WriteLine($"App: {info.strAppName} (#{info.Process.dwProcessId}, {info.AppStatus})");
            }
        }
        finally
        {
            // The session is closed on every path after it was started, including the early
            // returns; its result is discarded.
            _ = PInvoke.RmEndSession(sessionHandle);
        }
    }

    /// <summary>
    /// A FILETIME with both halves set to all ones, passed for last access and last write, tells
    /// Windows to stop updating those times for operations through this handle, so rewriting
    /// metadata leaves the file's visible timestamps alone; passing null leaves creation time
    /// untouched.
    /// </summary>
    private void disableTimestamps(SafeFileHandle handle)
    {
        var magic = new System.Runtime.InteropServices.ComTypes.FILETIME { dwHighDateTime = -1, dwLowDateTime = -1 };
        PInvoke.SetFileTime(handle, null, magic, magic);
    }
}
