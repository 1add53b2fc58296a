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

            Assert.True(space.available.longValue() > 0);
            Assert.True(space.used.longValue() >= 0);
            Assert.Equal(new DriveInfo(path).TotalSize, space.used.longValue() + space.available.longValue());
        }

        [Fact]
        public void BadPathIsLocalAccessDenied()
        {
            Assert.Throws<LocalAccessDeniedException>(() => new DiskUsageService().find(LocalFactory.get(string.Empty)));
        }
    }
}
