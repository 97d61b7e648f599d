/*
 * Named string settings, read and written through IRegistryConfig; ExampleHost returns an empty
 * string for any that was not set.
 */
namespace SnagitCommonDotNet.Registry
{
    public enum StringItem
    {
        LibraryDirectory,
        WindowsSearchLibraryDir
    }

    public interface IRegistryConfig
    {
        string GetValue(StringItem item);
        void SetValue(StringItem item, string value);
    }
}
