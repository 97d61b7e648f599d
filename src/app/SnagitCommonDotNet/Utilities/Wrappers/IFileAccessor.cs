namespace SnagitCommonDotNet.Utilities.Wrappers
{
    /// <summary>
    /// The masks are raw FileAttributes bits; a bit in both ends up cleared.
    /// </summary>
    public interface IFileAccessor
    {
        // Adds the attributes in attributesToAdd to the file, then removes those in attributesToRemove
        void EditAttributesOfFile(string path, uint attributesToAdd, uint attributesToRemove);
    }
}
