/*
 * Windows Search system property names used as column names in the library's SQL: general file
 * properties, then video properties.
 */
namespace Library.WindowsSearch
{
    public sealed class Properties
    {
        // System
        public const string Keywords = "SYSTEM.KEYWORDS";
        public const string ItemPathDisplay = "SYSTEM.ITEMPATHDISPLAY";
        public const string ItemUrl = "SYSTEM.ITEMURL";
        public const string FileExtension = "SYSTEM.FILEEXTENSION";
        public const string DateCreated = "SYSTEM.DATECREATED";
        public const string DateModified = "SYSTEM.DATEMODIFIED";
        public const string DateEncoded = "SYSTEM.MEDIA.DATEENCODED";
        public const string FileName = "SYSTEM.FILENAME";
        public const string Size = "SYSTEM.SIZE";

        // Video
        public const string VideoFrameWidth = "SYSTEM.VIDEO.FRAMEWIDTH";
        public const string VideoFrameHeight = "SYSTEM.VIDEO.FRAMEHEIGHT";
        public const string VideoDuration = "SYSTEM.MEDIA.DURATION";
    }
}
