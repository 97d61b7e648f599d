/*
 * Watches the library folder and calls NotifyStoreChanged whenever a .snagx or .mp4 file there is
 * created, deleted, changed or renamed. Nothing is watched until StoreDirectoryChanged is called.
 * Each call drops the old watcher and attaches a new one to the store's current folder, if that
 * folder exists.
 */
using System;
using System.IO;

namespace Library.WindowsSearch
{
    // Tells the store of the changes in its folder that Windows Search may not report
    internal sealed class LibraryStoreFallbackChangeNotifier : ILibraryStoreChangeNotifier, IDisposable
    {
        private readonly ILibraryStoreInterop _libraryStore;
        private FileSystemWatcher? _watcher;

        public LibraryStoreFallbackChangeNotifier(ILibraryStoreInterop libraryStore)
        {
            _libraryStore = libraryStore;
        }

        public void StoreDirectoryChanged()
        {
            // The old watcher is disposed first so events from the previous folder stop.
            _watcher?.Dispose();
            _watcher = null;

            string libraryDirectory = _libraryStore.LibraryDirectory;
            // A missing folder leaves no watcher, so no changes are reported until the next call.
            if (Directory.Exists(libraryDirectory))
            {
                // Only the folder itself is watched, since IncludeSubdirectories keeps its default
                // of false.
                _watcher = new FileSystemWatcher(libraryDirectory);
                _watcher.Created += OnFileChanged;
                _watcher.Deleted += OnFileChanged;
                _watcher.Changed += OnFileChanged;
                _watcher.Renamed += OnFileRenamed;
                // Events arrive on thread-pool threads, so NotifyStoreChanged runs off the
                // caller's thread.
                _watcher.EnableRaisingEvents = true;
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            if (LibraryUtils.IsLibraryFile(e.FullPath))
            {
                _libraryStore.NotifyStoreChanged();
            }
        }

        private void OnFileRenamed(object sender, RenamedEventArgs e)
        {
            // A rename counts if either name is a library file, e.g. Capture.tmp renamed to
            // Capture.snagx.
            if (LibraryUtils.IsLibraryFile(e.OldFullPath) || LibraryUtils.IsLibraryFile(e.FullPath))
            {
                _libraryStore.NotifyStoreChanged();
            }
        }

        public void Dispose()
        {
            _watcher?.Dispose();
        }
    }
}
