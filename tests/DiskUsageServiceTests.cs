/*
 * Checks DiskUsageService.find against DriveInfo for the drive of the temp folder, and checks that
 * an unreachable UNC path raises LocalAccessDeniedException.
 */
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.iterate.mountainduck.windows.Services;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class DiskUsageServiceTests
    {
        [Fact]
        public void FindsUsedAndFreeSpaceOfTheDrive()
        {
            string path = System.IO.Path.GetTempPath();

            Quota.Space space = new DiskUsageService().find(LocalFactory.get(path));

            // Others write to the drive meanwhile: the free space may move a little.
            var drive = new DriveInfo(path);
            // One percent of the drive's size is the tolerance, for example 5 GB on a 500 GB
            // drive. Used plus available must still equal the total size exactly.
            long margin = drive.TotalSize / 100;
            Assert.InRange(space.available.longValue(), drive.AvailableFreeSpace - margin, drive.AvailableFreeSpace + margin);
            Assert.Equal(drive.TotalSize, space.used.longValue() + space.available.longValue());
        }

        [Fact]
        public void BadPathIsLocalAccessDenied()
        {
            Local unc = LocalFactory.get(@"\\no-such-server\share");
            Assert.Throws<LocalAccessDeniedException>(() => new DiskUsageService().find(unc));
        }
    }
}
