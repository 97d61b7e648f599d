/*
 * Builds a Windows Search SQL query that selects the item URL of every .snagx and .mp4 file under
 * the library folder, narrowed by the caller's criteria. It runs the query on a worker thread
 * through the store's database and turns each URL into a file path. A disabled store or a null
 * command gives an empty list without reading anything.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.WindowsSearch
{
    sealed class LibraryQuery : ILibraryQuery
    {
        private readonly ILibraryStore _libraryStore;

        #region Constructor

        public LibraryQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Task.Run unwraps the inner async task, so awaiting it yields the path list itself.
        /// </summary>
        public async Task<IList<string>> GetItemPathsAsync(IList<ISearchCriteria> criteria, CancellationToken cancellationToken)
        {
            // Switch to a non-ui thread and get the items
            return await Task.Run(() => GetItemPaths(criteria, cancellationToken));
        }

        #endregion Public Methods

        #region Query Methods

        private async Task<IList<string>> GetItemPaths(IList<ISearchCriteria> criteria, CancellationToken cancellationToken)
        {
            var paths = new List<string>();

            // Status is checked first, so a disabled store never reaches Database; a null command
            // from Query also leaves the list empty.
            if (_libraryStore.Status != LibraryStoreStatus.Disabled && _libraryStore.Database.Query(BuildSqlString(criteria)) is { } command)
            {
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                int columnItemUrl = reader.GetOrdinal(Properties.ItemUrl);

                while (await reader.ReadAsync(cancellationToken))
                {
                    // Rows without a URL, and URLs that give an empty path, are skipped.
                    if (!reader.IsDBNull(columnItemUrl))
                    {
                        string path = WindowsSearchSqlHelper.ItemPathFromUrl(reader.GetString(columnItemUrl));
                        if (!string.IsNullOrEmpty(path))
                        {
                            paths.Add(path);
                        }
                    }
                }
            }

            return paths;
        }

        public string BuildSqlString(IList<ISearchCriteria> criteria)
        {
            string sFilterExtensions = WindowsSearchSqlHelper.BuildFileTypeString(FileType.All);
            string sDirectory = WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory);
            // The fixed filters come first, then one condition per criterion. As the tests show,
            // they are joined with AND and empty parts are dropped, so no criteria leave just the
            // type and folder filters.
            string sWhere = WindowsSearchSqlHelper.BuildWhereClause([sFilterExtensions, sDirectory, .. criteria.Select(criterion => criterion.GetWhereSql())]);

            return "SELECT " + Properties.ItemUrl + " FROM " + QueryConstants.SystemIndex + " " + sWhere;
        }

        #endregion Query Methods
    }
}
