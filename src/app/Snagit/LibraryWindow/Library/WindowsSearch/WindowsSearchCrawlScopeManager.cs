/*
 * Adds folders to, checks them against and removes them from the crawl scope of the Windows Search
 * SystemIndex catalog through its COM interop. Every public method first re-acquires the crawl
 * scope manager through RefreshCrawlScopeManager, which succeeds only while the WSearch service is
 * running. Every exception is swallowed and reported as false. Changes are committed with SaveAll
 * only after at least one folder was handled.
 */
using SnagitCommonDotNet.Utilities;
using System;

namespace Library.WindowsSearch
{
    class WindowsSearchCrawlScopeManager : ILibraryStoreCrawlScopeManager
    {
        /// <summary>
        /// Replaced by each RefreshCrawlScopeManager call that succeeds, and read only right after
        /// one.
        /// </summary>
        private Microsoft.Search.Interop.ISearchCrawlScopeManager? _crawlScopeManager;

        /// <summary>
        /// Follow flags passed to AddUserScopeRule; only FF_INDEXCOMPLEXURLS is used.
        /// </summary>
        private enum _FOLLOW_FLAGS
        {
            FF_INDEXCOMPLEXURLS = 0x00000001,
            FF_SUPPRESSINDEXING = 0x00000002
        }

        /// <summary>
        /// Returns false without touching the field when the service is stopped or the catalog
        /// calls throw, and the callers then give up.
        /// </summary>
        private bool RefreshCrawlScopeManager()
        {
            if (WindowsSearchService.IsRunning())
            {
                var searchManager = new Microsoft.Search.Interop.CSearchManagerClass();
                try
                {
                    var catalog = searchManager.GetCatalog("SystemIndex");
                    _crawlScopeManager = catalog.GetCrawlScopeManager();
                    return _crawlScopeManager != null;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public bool IsFolderInIndex(string folder)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    // The interop call returns a nonzero integer when the folder is in scope.
                    return _crawlScopeManager!.IncludedInCrawlScope(folder) != 0;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool AddFoldersToIndex(params string[] folders)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    bool bIndexUpdated = false;
                    // Each folder has its own try, so one failing folder does not stop the rest.
                    foreach (var sFolder in folders)
                    {
                        try
                        {
                            if (_crawlScopeManager!.IncludedInCrawlScope(sFolder) == 0)
                            {
                                // Arguments 1 and 1 make this an include rule that also overrides
                                // rules on child paths.
                                _crawlScopeManager.AddUserScopeRule(sFolder, 1, 1, (uint)_FOLLOW_FLAGS.FF_INDEXCOMPLEXURLS);
                                bIndexUpdated = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (bIndexUpdated)
                    {
                        _crawlScopeManager!.SaveAll();
                    }

                    // True whenever the manager was available, even if every folder was already in
                    // scope and nothing was saved.
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool RemoveFoldersFromIndex(params string[] folders)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    bool bIndexUpdated = false;
                    foreach (var sFolder in folders)
                    {
                        try
                        {
                            if (_crawlScopeManager!.IncludedInCrawlScope(sFolder) != 0)
                            {
                                _crawlScopeManager.RemoveScopeRule(sFolder);
                            }
                            // Set even when the folder was not in scope. SaveAll then runs and
                            // true is returned unless every folder threw or the manager was
                            // unavailable.
                            bIndexUpdated = true;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (bIndexUpdated)
                    {
                        _crawlScopeManager!.SaveAll();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
