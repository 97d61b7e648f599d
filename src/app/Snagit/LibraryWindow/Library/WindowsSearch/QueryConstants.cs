/*
 * Fixed names for the search SQL: the chapter column of grouped child rows, the catalog queried,
 * and the directory scope column.
 */
namespace Library.WindowsSearch
{
    public sealed class QueryConstants
    {
        public const string HierachicalRows = "Chapter";

        //From
        public const string SystemIndex = "SYSTEMINDEX";
        public const string Directory = "DIRECTORY";
    }
}
