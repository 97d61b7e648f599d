/*
 * Holds one or more file types and renders them as a parenthesised OR of extension equality tests
 * for a search WHERE clause.
 */
namespace Library.WindowsSearch
{
    sealed class MediaTypeSearchCriteria : IMediaTypeSearchCriteria
    {
        private FileType[] _fileTypes;

        public MediaTypeSearchCriteria(FileType[] fileTypes)
        {
            _fileTypes = fileTypes;
        }

        public MediaTypeSearchCriteria(FileType fileType)
        {
            _fileTypes = [fileType];
        }

        public FileType[] FileTypes => _fileTypes;

        /// <summary>
        /// For types with extensions a and b this gives (SYSTEM.FILEEXTENSION = 'a' OR
        /// SYSTEM.FILEEXTENSION = 'b'); an empty array gives ().
        /// </summary>
        public string GetWhereSql()
        {
            string type = "";
            for (int i = 0; i < _fileTypes.Length; i++)
            {
                type += Properties.FileExtension + " = " + WindowsSearchSqlHelper.SqlString(_fileTypes[i].Extension);
                if (i != _fileTypes.Length - 1)
                {
                    type += " OR ";
                }
            }

            return "(" + type + ")";
        }
    }
}
