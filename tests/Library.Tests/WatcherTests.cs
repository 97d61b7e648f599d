/*
 * Runs single Refresh calls of the status watcher against the test store and checks the statuses
 * recorded. It also checks that the fallback notifier reports a .snagx file written into a fresh
 * temp folder.
 */
using System;
using System.IO;
using Library.WindowsSearch;
using Xunit;

namespace Library.Tests
{
    public class WatcherTests
    {
        private readonly TestLibraryStore _store = new();

        private void Refresh(string libraryDirectory)
        {
            _store.LibraryDirectory = libraryDirectory;
            // Null makes the watcher use the Windows Search crawl scope manager; the network and
            // stopped-service cases return before it is asked.
            new WindowsSearchStatusWatcher(_store, null).Refresh();
        }

        [Fact]
        public void StatusWatcher_reports_a_network_folder_as_enabled()
        {
            Refresh(@"\\server\share\Library");
            Assert.Equal([(LibraryStoreStatus.EnabledFullFunctionality, LibraryStoreStatusDetail.EnabledNetwork)], _store.StatusChanges);
        }

        [Fact]
        public void StatusWatcher_reports_a_local_folder_as_disabled_without_the_search_service()
        {
            Refresh(Path.GetTempPath());
            // Expects the search service not to be running where the tests run, so the index check
            // is never reached.
            Assert.Equal([(LibraryStoreStatus.Disabled, LibraryStoreStatusDetail.DisabledServiceNotRunning)], _store.StatusChanges);
        }

        [Fact]
        public void StatusWatcher_reports_nothing_while_watching_is_off()
        {
            _store.EnableStatusWatching = false;
            // A network path would otherwise report a status, so the empty list shows the switch
            // alone stops it.
            Refresh(@"\\server\share\Library");
            Assert.Empty(_store.StatusChanges);
        }

        [Fact]
        public void FallbackNotifier_notifies_a_new_library_file()
        {
            _store.LibraryDirectory = Directory.CreateTempSubdirectory().FullName;
            try
            {
                using var notifier = new LibraryStoreFallbackChangeNotifier(_store);
                // Watching starts only with this call, so the file is written after it.
                notifier.StoreDirectoryChanged();

                File.WriteAllText(Path.Combine(_store.LibraryDirectory, "Capture.snagx"), "");

                // Waits up to ten seconds for the watcher's event, which is raised on another
                // thread.
                Assert.True(_store.StoreChanged.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // Deletes the folder and its contents even when the assert fails.
                Directory.Delete(_store.LibraryDirectory, true);
            }
        }
    }
}
