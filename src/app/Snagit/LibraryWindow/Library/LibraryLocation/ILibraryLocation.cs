/*
 * Supplies the deployed library folder; ExampleHost returns its command-line folder.
 */
namespace Library.LibraryLocation
{
    public interface ILibraryLocation
    {
        string GetDeployedLibraryLocation();
    }
}
