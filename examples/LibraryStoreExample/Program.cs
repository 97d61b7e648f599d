/*
 * Runs LibraryStore from the console against the folder given as its only argument. ExampleHost
 * fills every role the store asks for: it keeps registry values in a dictionary, keeps settings in
 * memory, forwards file calls to System.IO and logs change notices. Main builds the store and
 * loads its settings, then prints the folder and status. It then awaits three queries in turn:
 * media-type counts with per-year counts, the application, web-site and tag groups, and the paths
 * of the library items with no extra criteria.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Library;
using Library.LibraryLocation;
using Library.UI;
using Library.WindowsSearch;
using SnagitCommonDotNet.Registry;
using SnagitCommonDotNet.Settings;
using SnagitCommonDotNet.Utilities.Wrappers;

namespace LibraryStoreExample
{
    // The six interfaces that the caller hands to LibraryStore, as plainly as they go
    sealed class ExampleHost : IRegistryConfig, IDirectory, IFileAccessor, ILibraryStoreChangeNotifier, ILibraryLocation, IAppSettingsProvider, IAppSettingsProviderInterop
    {
        /// <summary>
        /// Registry values live only in this dictionary, so each run starts with none set.
        /// </summary>
        private readonly Dictionary<StringItem, string> _registry = new();
        private readonly string _libraryFolder;

        public ExampleHost(string libraryFolder)
        {
            _libraryFolder = libraryFolder;
        }

        public AppSettings Settings { get; } = new();

        public string GetValue(StringItem item)
        {
            // An item that was never set reads as an empty string rather than throwing.
            return _registry.GetValueOrDefault(item, "");
        }

        public void SetValue(StringItem item, string value)
        {
            _registry[item] = value;
        }

        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, searchPattern, searchOption);
        }

        public void EditAttributesOfFile(string path, uint attributesToAdd, uint attributesToRemove)
        {
            // Reads the current attributes, ORs in attributesToAdd and then clears
            // attributesToRemove, so a bit in both masks ends up cleared; e.g. ReadOnly in both
            // leaves the file without ReadOnly.
            File.SetAttributes(path, (FileAttributes)(((uint)File.GetAttributes(path) | attributesToAdd) & ~attributesToRemove));
        }

        public void StoreDirectoryChanged()
        {
            // The change is only logged; the example does nothing more with it.
            Console.WriteLine("The library store changed");
        }

        public string GetDeployedLibraryLocation()
        {
            // The folder from the command line is reported as the deployed library location.
            return _libraryFolder;
        }

        public void Save()
        {
            // The settings are only kept in memory
        }
    }

    static class Program
    {
        static async Task<int> Main(string[] args)
        {
            // Exactly one argument is needed; anything else prints the usage and exits with 1.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: LibraryStoreExample <library folder>");
                return 1;
            }

            var host = new ExampleHost(args[0]);
            // The same host object fills all six constructor roles, and the using declaration
            // disposes the store when Main returns.
            using var store = new LibraryStore(host, host, host, host, host, host);
            store.LoadSettings();
            Console.WriteLine($"{store.LibraryDirectory}: {store.Status}, {store.StatusDetail}");

            // The tuple holds the all, image and video totals plus one item per year that carries
            // its count.
            var (all, images, videos, years) = await store.CreateMediaTypeQuery().GetTypesAsync(CancellationToken.None);
            Console.WriteLine($"All: {all.Count}, images: {images.Count}, videos: {videos.Count}");
            foreach (var year in years)
            {
                Console.WriteLine($"  {year.Date.Year}: {year.Count}");
            }

            var (apps, webSites, tags) = await store.CreateTagsQuery().GetTagsAsync(CancellationToken.None);
            // Pairs each group with a heading so one loop prints all three.
            foreach (var (groupName, group) in new (string, CategoryItemViewModel)[] { ("Applications", apps), ("Web sites", webSites), ("Tags", tags) })
            {
                Console.WriteLine(groupName + ":");
                foreach (var tag in group.Children)
                {
                    Console.WriteLine($"  {tag.Name}: {tag.Count}");
                }
            }

            // An empty criteria list adds no condition beyond the file-type and folder filters
            // that the query applies itself.
            foreach (var path in await store.CreateLibraryQuery().GetItemPathsAsync([], CancellationToken.None))
            {
                Console.WriteLine(path);
            }

            return 0;
        }
    }
}
