/*
 * Groups the library's indexed files by keyword and turns each keyword into a counted item in one
 * of three groups: app, website or plain tag. GetTagsAsync moves the work onto a pool thread.
 * GetTags runs the GROUP ON keywords query from BuildSqlString; each outer row is one keyword, and
 * the number of rows in its chapter is the file count. The keyword's prefix picks the group. When
 * the store is disabled or no database command is available, three empty groups are returned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.UI;
using System.Data.Common;

namespace Library.WindowsSearch
{
    sealed class TagsQuery : ITagsQuery
    {
        private readonly ILibraryStore _libraryStore;

        #region Constructor

        public TagsQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        #endregion Constructor

        #region Public Methods

        public async Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, TagGroupItemViewModel)> GetTagsAsync(CancellationToken cancellationToken)
        {
            // Switch to a non-ui thread and get the tags
            return await Task.Run(() => GetTags(cancellationToken));
        }

        #endregion Public Methods

        #region Query Methods

        private async Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, TagGroupItemViewModel)> GetTags(CancellationToken cancellationToken)
        {
            var appGroup = new ApplicationGroupItemViewModel();
            var websiteGroup = new WebSiteGroupItemViewModel();
            var tagGroup = new TagGroupItemViewModel();

            if (_libraryStore.Status != LibraryStoreStatus.Disabled && _libraryStore.Database.Query(BuildSqlString()) is { } command)
            {
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                // Ordinals are resolved once before the loop because every outer row has the same
                // columns.
                int columnKeywords = reader.GetOrdinal(Properties.Keywords);
                int columnSubRows = reader.GetOrdinal(QueryConstants.HierachicalRows);

                while (await reader.ReadAsync(cancellationToken))
                {
                    string tag = "";
                    bool validTag = false;
                    if (!reader.IsDBNull(columnKeywords))
                    {
                        tag = reader.GetString(columnKeywords);
                        validTag = true;
                    }

                    int count = 0;
                    // The count is simply the number of child rows; their path column is never
                    // read.
                    if (!reader.IsDBNull(columnSubRows))
                    {
                        using var subRowReader = reader.GetData(columnSubRows);
                        while (await subRowReader.ReadAsync(cancellationToken))
                        {
                            count++;
                        }
                    }

                    // A row with a null keyword is skipped after its children are counted.
                    if (validTag)
                    {
                        // Splits the keyword into prefix and name. For example, an App-prefixed
                        // keyword X with 3 child rows becomes an ApplicationItemViewModel with
                        // Name X and Count 3. Prefixes other than App, Web and None are dropped,
                        // and children are added in the order the rows arrive.
                        var prefix = TagPrefix.FromString(tag, out var tagWithoutPrefix);
                        if (prefix == TagPrefix.App)
                            appGroup.Children.Add(new ApplicationItemViewModel { Count = count, Name = tagWithoutPrefix });
                        else if (prefix == TagPrefix.Web)
                            websiteGroup.Children.Add(new WebSiteItemViewModel { Count = count, Name = tagWithoutPrefix });
                        else if (prefix == TagPrefix.None)
                            tagGroup.Children.Add(new TagItemViewModel { Count = count, Name = tagWithoutPrefix });
                    }
                }
            }

            return (appGroup, websiteGroup, tagGroup);
        }

        /// <summary>
        /// Produces GROUP ON SYSTEM.KEYWORDS OVER( SELECT SYSTEM.ITEMPATHDISPLAY FROM SYSTEMINDEX
        /// WHERE (extension filter) AND DIRECTORY='library dir' ).
        /// </summary>
        public string BuildSqlString()
        {
            string sFilterExtensions = WindowsSearchSqlHelper.BuildFileTypeString(FileType.All);
            string sDirectory = WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory);
            string sWhere = WindowsSearchSqlHelper.BuildWhereClause([sFilterExtensions, sDirectory]);

            string sSQL;
            sSQL = "GROUP ON ";
            sSQL += Properties.Keywords;
            sSQL += " OVER( ";
            sSQL += "SELECT ";
            sSQL += Properties.ItemPathDisplay;
            sSQL += " FROM " + QueryConstants.SystemIndex + " ";
            sSQL += sWhere + " )";
            return sSQL;
        }

        #endregion Query Methods
    }
}
