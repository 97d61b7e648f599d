/*
 * Fixes the two library file types, .snagx and .mp4, as shared instances, and maps an extension to
 * one of them ignoring case.
 */
using System;
using System.Linq;

namespace Library
{
    public sealed class FileType
    {
        public static readonly FileType SNAGX = new(".snagx");
        public static readonly FileType MP4 = new(".mp4");

        public static readonly FileType[] All = [SNAGX, MP4];

        // The extension with its dot, as SYSTEM.FILEEXTENSION holds it
        public string Extension { get; }

        private FileType(string extension)
        {
            Extension = extension;
        }

        public static FileType? FromString(string extension)
        {
            // Any other extension, the empty one included, gives null.
            return All.FirstOrDefault(fileType => fileType.Extension.Equals(extension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
