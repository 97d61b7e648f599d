/*
 * Wraps the directory existence check and file listing; ExampleHost forwards both to
 * System.IO.Directory.
 */
using System.IO;

namespace SnagitCommonDotNet.Utilities.Wrappers
{
    public interface IDirectory
    {
        bool Exists(string path);
        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
    }
}
