/*
 * Reports used and free space for the volume holding a local path, computing used space as the
 * drive's total size minus the space available to the current user; any failure becomes a
 * LocalAccessDeniedException carrying the original message.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.iterate.mountainduck.service;
using System.IO;
using System;
using ch.cyberduck.core.i18n;

namespace ch.iterate.mountainduck.windows.Services;

public class DiskUsageService : ch.iterate.mountainduck.service.DiskUsageService
{
    public Quota.Space find(Local l)
    {
        try
        {
            var drive = new DriveInfo(l.getAbsolute());
            long free = drive.AvailableFreeSpace;
            return new Quota.Space(new java.lang.Long(drive.TotalSize - free), new java.lang.Long(free));
        }
        catch (Exception e)
        {
            throw new LocalAccessDeniedException(e.Message, e);
        }
    }
}
