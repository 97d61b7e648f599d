using System;
using System.IO;

namespace SnagitCommonDotNet.Utilities
{
    public static class Directory
    {
        // True for a UNC path (\\server\share\...) and for a path on a network drive
        public static bool PathIsNetworkPath(string path)
        {
            // Null and empty paths give false before any drive lookup.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // UNC paths are known from the text alone, without a drive lookup.
            if (path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return true;
            }

            try
            {
                string? root = Path.GetPathRoot(path);
                // A relative path such as "Library" has an empty root and gives false.
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
            }
            catch (Exception)
            {
                // The drive cannot be read - not a network path
            }

            return false;
        }
    }
}
