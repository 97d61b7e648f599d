/*
 * In WindowsSearchStatusWatcher, Start begins periodic checks and Refresh runs one check at once.
 */
namespace Library
{
    public interface ILibraryStoreStatusWatcher
    {
        void Start();
        void Refresh();
    }
}
