/*
 * Told when the store's library directory changes, so an implementer can follow the new folder.
 */
namespace Library
{
    public interface ILibraryStoreChangeNotifier
    {
        void StoreDirectoryChanged();
    }
}
