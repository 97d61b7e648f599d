/*
 * Checks, adds and removes folders in the search index's crawl scope; add and remove return a
 * bool.
 */
namespace Library
{
    public interface ILibraryStoreCrawlScopeManager
    {
        bool IsFolderInIndex(string folder);
        bool AddFoldersToIndex(params string[] folders);
        bool RemoveFoldersFromIndex(params string[] folders);
    }
}
