// Stand-in for the maker's driver support library (Ch.Iterate.Mountainduck.Fs): the mount icon
// service handed to the filesystems and the drive letter service; the program only registers them.
using MountainDuck.Core.Services.Interfaces;

namespace Ch.Iterate.Mountainduck.Fs
{
    public class MountIconService : IMountIconService
    {
    }

    public class DiskLetterVolumeService
    {
    }
}
