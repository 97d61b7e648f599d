/*
 * Checks the SQL that TagsQuery and LibraryQuery build for a folder whose name has a quote and a
 * #. It also checks how where clauses are joined, and that every query returns empty results when
 * the store is disabled or its search database cannot be opened.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.WindowsSearch;
using Xunit;

namespace Library.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// The expected fixed filters: the quote in the folder name is doubled and the # is wrapped
        /// in brackets.
        /// </summary>
        private const string Where = @"WHERE (SYSTEM.FILEEXTENSION='.snagx' OR SYSTEM.FILEEXTENSION='.mp4') AND DIRECTORY='C:\Lib''rary [#]1'";

        private readonly TestLibraryStore _store = new() { LibraryDirectory = @"C:\Lib'rary #1" };

        [Fact]
        public void TagsQuery_groups_keywords_over_the_library_files_with_the_folder_escaped()
        {
            Assert.Equal("GROUP ON SYSTEM.KEYWORDS OVER( SELECT SYSTEM.ITEMPATHDISPLAY FROM SYSTEMINDEX " + Where + " )",
                new TagsQuery(_store).BuildSqlString());
        }

        [Fact]
        public void LibraryQuery_narrows_the_library_files_by_each_criterion()
        {
            var criteria = new List<ISearchCriteria> { new TagSearchCriteria(TagPrefix.App, "O'Brien"), new MediaTypeSearchCriteria(FileType.SNAGX) };

            // Each criterion adds an AND clause after the fixed filters; the tag keeps its app
            // prefix and its quote is doubled.
            Assert.Equal("SELECT SYSTEM.ITEMURL FROM SYSTEMINDEX " + Where + " AND SYSTEM.KEYWORDS = SOME ARRAY['app:O''Brien'] AND (SYSTEM.FILEEXTENSION = '.snagx')",
                new LibraryQuery(_store).BuildSqlString(criteria));
        }

        [Fact]
        public void Where_clause_skips_empty_clauses()
        {
            // Empty parts are dropped, and with nothing left there is no WHERE keyword at all.
            Assert.Equal("WHERE a AND b", WindowsSearchSqlHelper.BuildWhereClause(["a", "", "b", ""]));
            Assert.Equal("", WindowsSearchSqlHelper.BuildWhereClause([""]));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Disabled_store_or_unopened_search_database_gives_empty_results(bool enabledWithRealDatabase)
        {
            // Disabled: the database must not be touched. Enabled: the real database, whose provider can't be opened here
            _store.Status = enabledWithRealDatabase ? LibraryStoreStatus.EnabledFullFunctionality : LibraryStoreStatus.Disabled;
            // With null, Database throws, so the disabled case fails if any query touches the
            // database.
            _store.GivenDatabase = enabledWithRealDatabase ? new WindowsSearchDatabase() : null;

            var (all, images, videos, years) = await new MediaTypeQuery(_store).GetTypesAsync(CancellationToken.None);
            Assert.Equal((0, 0, 0, 0), (all.Count, images.Count, videos.Count, years.Count));

            var (apps, webSites, tags) = await new TagsQuery(_store).GetTagsAsync(CancellationToken.None);
            Assert.Empty(apps.Children);
            Assert.Empty(webSites.Children);
            Assert.Empty(tags.Children);

            // Even with a criterion, the path query finds nothing in either case.
            Assert.Empty(await new LibraryQuery(_store).GetItemPathsAsync([new TagSearchCriteria(TagPrefix.None, "tag")], CancellationToken.None));
        }
    }
}
