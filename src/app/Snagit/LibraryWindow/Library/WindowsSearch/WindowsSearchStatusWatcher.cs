/*
 * Works out the store's status every ten seconds on a timer thread, or on demand through Refresh,
 * and reports it through ChangeStatus. The checks run in order: a network folder counts as
 * enabled, a stopped search service disables the store, a local folder outside the crawl scope
 * disables it, and anything else is fully enabled. Without a given crawl scope manager, the
 * Windows Search one is used.
 */
using System;
using System.Threading;
using Directory = SnagitCommonDotNet.Utilities.Directory;

namespace Library.WindowsSearch
{
    internal sealed class WindowsSearchStatusWatcher : ILibraryStoreStatusWatcher, IDisposable
    {
        private const int RefreshIntervalSeconds = 10;

        private readonly ILibraryStoreInterop _libraryStore;
        private readonly ILibraryStoreCrawlScopeManager _crawlScopeManager;
        private Timer? _timer;

        public WindowsSearchStatusWatcher(ILibraryStoreInterop libraryStore, ILibraryStoreCrawlScopeManager? crawlScopeManager)
        {
            _libraryStore = libraryStore;
            _crawlScopeManager = crawlScopeManager ?? new WindowsSearchCrawlScopeManager();
        }

        public void Start()
        {
            // A due time of zero runs the first Refresh at once; later ones follow every
            // RefreshIntervalSeconds.
            _timer = new Timer(_ => Refresh(), null, TimeSpan.Zero, TimeSpan.FromSeconds(RefreshIntervalSeconds));
        }

        public void Refresh()
        {
            // With watching off nothing is reported, so the status stays as it was last set.
            if (!_libraryStore.EnableStatusWatching)
            {
                return;
            }

            string libraryDirectory = _libraryStore.LibraryDirectory;
            // The network test comes first, so a network folder counts as enabled without the
            // service or index being checked.
            if (Directory.PathIsNetworkPath(libraryDirectory))
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.EnabledFullFunctionality, LibraryStoreStatusDetail.EnabledNetwork);
            }
            else if (!WindowsSearchService.IsRunning())
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.Disabled, LibraryStoreStatusDetail.DisabledServiceNotRunning);
            }
            else if (!string.IsNullOrEmpty(libraryDirectory) && !_crawlScopeManager.IsFolderInIndex(libraryDirectory))
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.Disabled, LibraryStoreStatusDetail.DisabledFolderNotIndexed);
            }
            else
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.EnabledFullFunctionality, LibraryStoreStatusDetail.EnabledFullFeatures);
            }
        }

        public void Dispose()
        {
            // Disposing the timer stops further refreshes.
            _timer?.Dispose();
        }
    }
}
