/*
 * A path is a library file when its last extension is .snagx or .mp4 in any case, so
 * Capture.snagx.tmp is not one.
 */
using System.IO;

namespace Library
{
    public static class LibraryUtils
    {
        public static bool IsLibraryFile(string path)
        {
            return FileType.FromString(Path.GetExtension(path)) != null;
        }
    }
}
