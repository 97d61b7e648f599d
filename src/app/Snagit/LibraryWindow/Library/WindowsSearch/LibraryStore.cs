/*
 * Ties the library folder to Windows Search. It holds the library directory and a status, and
 * hands out query and icon-cache objects that read both back from this store. Assigning
 * LibraryDirectory, directly or through LoadSettings' fallback chain, does several things in
 * order: it mirrors the path into app settings, adds the folder to the search crawl scope,
 * re-touches the files when the folder differs from the last one recorded in the registry,
 * notifies both change notifiers, raises LibraryStoreChanged on the UI dispatcher and refreshes
 * the status watcher. The constructor builds the fallback notifier, the status watcher and the
 * crawl scope manager through virtual factory methods and starts the watcher, which Dispose later
 * releases.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using SnagitCommonDotNet.Registry;
using SnagitCommonDotNet.Settings;
using SnagitCommonDotNet.Utilities;
using SnagitCommonDotNet.Utilities.Wrappers;
using Directory = SnagitCommonDotNet.Utilities.Directory;

using Library.LibraryLocation;

namespace Library.WindowsSearch
{
    public class LibraryStore : ILibraryStore, ILibraryStoreInterop
    {
        /// <summary>
        /// Attribute bit for "not content indexed", edited on library files when the folder
        /// changes.
        /// </summary>
        private const uint FileAttributeNotContentIndexed = 0x2000;

        private readonly IRegistryConfig _registryConfig;
        private readonly IDirectory _directory;
        private readonly IFileAccessor _fileAccessor;
        private readonly ILibraryStoreChangeNotifier _libraryStoreChangeNotifier;
        private readonly ILibraryLocation _libraryLocation;
        private readonly ILibraryStoreStatusWatcher _statusWatcher;
        private readonly ILibraryStoreCrawlScopeManager _crawlScopeManager;
        private readonly IAppSettingsProvider _appSettingsProvider;
        /// <summary>
        /// Created by CreateFallbackChangeNotifier and notified alongside the injected notifier on
        /// every directory or status change.
        /// </summary>
        private readonly ILibraryStoreChangeNotifier _fallbackLibraryStoreChangeNotifier;

        public event EventHandler<LibraryStoreChangedEventArgs>? LibraryStoreChanged;
        public event EventHandler? LibraryStoreStatusChanged;

        public bool EnableStatusWatching { get; set; } = true;
        public bool EnableReindexingOnFolderChange { get; set; } = true;

        /// <summary>
        /// Starts as fully enabled and is changed through ChangeStatus, which also decides whether
        /// listeners hear about it.
        /// </summary>
        public virtual LibraryStoreStatus Status { get; set; } = LibraryStoreStatus.EnabledFullFunctionality;
        public virtual LibraryStoreStatusDetail StatusDetail { get; set; } = LibraryStoreStatusDetail.EnabledFullFeatures;

        public LibraryStore(
            IRegistryConfig registryConfig,
            IDirectory directory,
            IFileAccessor fileAccessor,
            ILibraryStoreChangeNotifier libraryStoreChangeNotifier,
            ILibraryLocation libraryLocation,
            IAppSettingsProvider appSettingsProvider)
        {
            _registryConfig = registryConfig;
            _directory = directory;
            _fileAccessor = fileAccessor;
            
            Database = new WindowsSearchDatabase();
            
            _libraryStoreChangeNotifier = libraryStoreChangeNotifier;
            _libraryLocation = libraryLocation;
            _appSettingsProvider = appSettingsProvider;
            // These virtual factories run inside the constructor, so an override runs before any
            // derived constructor body. The fallback notifier and status watcher are handed this
            // partly built store.
            _fallbackLibraryStoreChangeNotifier = CreateFallbackChangeNotifier();
            _statusWatcher = CreateLibraryStoreStatusWatcher();
            _crawlScopeManager = CreateLibraryStoreCrawlScopeManager();

            // Started last, once the notifiers and crawl scope manager it may rely on exist.
            _statusWatcher.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the fallback notifier and status watcher are disposed, and only if they
            // implement IDisposable; the injected notifier is left alone.
            if (disposing)
            {
                (_fallbackLibraryStoreChangeNotifier as IDisposable)?.Dispose();
                (_statusWatcher as IDisposable)?.Dispose();
            }
        }

        private void InvokeChangeEvent(LibraryStoreChangedEventArgs eventArgs)
        {
            // Dispatcher.Invoke runs the handlers synchronously on the UI thread and blocks the
            // caller until they finish. With no current Application, the event is not raised at
            // all.
            Application.Current?.Dispatcher.Invoke(() => { LibraryStoreChanged?.Invoke(this, eventArgs); });
        }

        public void ChangeStatus(LibraryStoreStatus newStatus, LibraryStoreStatusDetail newStatusDetail)
        {
            // The comparison is taken before the properties are overwritten. A repeated call with
            // the same pair still assigns but notifies nobody.
            bool bStatusChanged = !(Status == newStatus && StatusDetail == newStatusDetail);
            Status = newStatus;
            StatusDetail = newStatusDetail;
            if (bStatusChanged)
            {
                // The notifiers and the status event run together on the UI thread, and only when
                // either value actually differs.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    _libraryStoreChangeNotifier.StoreDirectoryChanged();
                    _fallbackLibraryStoreChangeNotifier?.StoreDirectoryChanged();
                    LibraryStoreStatusChanged?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public ITagIconCache CreateTagIconCache()
        {
            return new TagIconCache(this);
        }

        public ILibraryQuery CreateLibraryQuery()
        {
            return new LibraryQuery(this);
        }

        public IMediaTypeQuery CreateMediaTypeQuery()
        {
            return new MediaTypeQuery(this);
        }

        public ITagsQuery CreateTagsQuery()
        {
            return new TagsQuery(this);
        }

        public virtual ILibraryStoreChangeNotifier CreateFallbackChangeNotifier()
        {
            return new LibraryStoreFallbackChangeNotifier(this);
        }

        /// <summary>
        /// Falls back from app settings to the registry, then to the deployed default, taking the
        /// first non-empty value. Because the setter writes the result back into app settings, a
        /// registry value ends up in settings in memory until SaveSettings persists it.
        /// </summary>
        public void LoadSettings()
        {
            var libraryDirectory = _appSettingsProvider.Settings.LibraryDirectory;
            if (string.IsNullOrEmpty(libraryDirectory))
            {
                libraryDirectory = _registryConfig.GetValue(StringItem.LibraryDirectory);
                if (string.IsNullOrEmpty(libraryDirectory))
                {
                    libraryDirectory = _libraryLocation.GetDeployedLibraryLocation();
                }
            }

            LibraryDirectory = libraryDirectory;
        }

        public void SaveSettings()
        {
            ((IAppSettingsProviderInterop)_appSettingsProvider).Save();
        }

        public void NotifyStoreChanged()
        {
            // DirectoryChanged = false tells handlers the contents changed but the folder is the
            // same.
            InvokeChangeEvent(new LibraryStoreChangedEventArgs
            {
                DirectoryChanged = false
            });
        }

        #region Library Indexing

        private void EnsureLibraryIndexed()
        {
            // Network folders are left out entirely: no crawl scope rule, no file touching and no
            // registry update.
            if (StatusDetail == LibraryStoreStatusDetail.EnabledNetwork || Directory.PathIsNetworkPath(_libraryDirectory))
            {
                return;
            }

            // Runs on every directory change, before the registry comparison. A folder already in
            // scope is not added again by the crawl scope manager.
            _crawlScopeManager.AddFoldersToIndex(_libraryDirectory);

            var lastIndexedDir = _registryConfig.GetValue(StringItem.WindowsSearchLibraryDir);

            // Case-insensitive, so switching from C:\Lib to c:\lib stops here even though the
            // setter treated it as a change.
            if (string.IsNullOrEmpty(_libraryDirectory) ||
                _libraryDirectory.Equals(lastIndexedDir, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            if (EnableReindexingOnFolderChange)
            {
                // Only files directly in the folder that pass LibraryUtils.IsLibraryFile are
                // visited; subfolders are not walked.
                foreach (string file in _directory.GetFiles(_libraryDirectory, "*", SearchOption.TopDirectoryOnly).Where(LibraryUtils.IsLibraryFile))
                {
                    // Each file gets two attribute edits with the not-content-indexed bit in
                    // opposite argument positions. The new directory is recorded below whether or
                    // not EnableReindexingOnFolderChange let this loop run, so the touching
                    // happens at most once per folder switch.
                    _fileAccessor.EditAttributesOfFile(file, FileAttributeNotContentIndexed, 0);
                    _fileAccessor.EditAttributesOfFile(file, 0, FileAttributeNotContentIndexed);
                }
            }

            _registryConfig.SetValue(StringItem.WindowsSearchLibraryDir, _libraryDirectory);
        }

        public virtual ILibraryStoreStatusWatcher CreateLibraryStoreStatusWatcher()
        {
            return new WindowsSearchStatusWatcher(this, null);
        }

        public virtual ILibraryStoreCrawlScopeManager CreateLibraryStoreCrawlScopeManager()
        {
            return new WindowsSearchCrawlScopeManager();
        }

        public void RunTroubleshooter()
        {
            WindowsSearchService.RunTroubleshooter();
        }

        #endregion Library Indexing

        #region Properties

        public IDatabase Database { get; }

        private string _libraryDirectory = "";

        public string LibraryDirectory
        {
            get => _libraryDirectory;
            set
            {
                // Ordinal comparison, so a case-only change still runs every step below.
                if (_libraryDirectory != value)
                {
                    // The field must be set first: EnsureLibraryIndexed and the notifiers read the
                    // new path from it.
                    _libraryDirectory = value;
                    _appSettingsProvider.Settings.LibraryDirectory = value;

                    EnsureLibraryIndexed();

                    _libraryStoreChangeNotifier.StoreDirectoryChanged();
                    _fallbackLibraryStoreChangeNotifier?.StoreDirectoryChanged();

                    InvokeChangeEvent(new LibraryStoreChangedEventArgs
                    {
                        DirectoryChanged = true
                    });

                    // Refreshed last, after indexing and notifications, so the watcher sees the
                    // new folder.
                    _statusWatcher.Refresh();
                }
            }
        }

        /// <summary>
        /// With an empty library directory this yields the relative path ".metadata".
        /// </summary>
        public string LibraryMetadataDirectory => Path.Combine(LibraryDirectory, ".metadata");
        public string LibraryTempRestoreDirectory { get; set; }
        public bool IsMoving { get; set; }

        /// <summary>
        /// A move in progress suppresses the missing state. For example, if the folder is absent
        /// while IsMoving is true, IsMissing is false.
        /// </summary>
        public bool IsMissing => IsInitialized && !IsMoving && !_directory.Exists(LibraryDirectory);
        /// <summary>
        /// Also true during a move even while the directory is still empty.
        /// </summary>
        public bool IsInitialized => !string.IsNullOrEmpty(LibraryDirectory) || IsMoving;

        #endregion Properties
    }
}
