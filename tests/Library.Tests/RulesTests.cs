/*
 * Pins the small rules the library code relies on: how tag prefixes split, how tag criteria quote
 * keywords, which paths count as library files, which paths are network paths, and the
 * newest-first order of dates.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Library.UI;
using Library.WindowsSearch;
using Xunit;

namespace Library.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("app:Chrome", "app", "Chrome")]
        [InlineData("WEB:example.com", "web", "example.com")]
        [InlineData("Project: Alpha", "", "Project: Alpha")]
        public void TagPrefix_splits_the_prefix_from_the_tag(string tag, string prefix, string name)
        {
            // The expected prefix is lowercase even for "WEB:", since FromString returns the
            // shared instance.
            Assert.Equal(prefix, TagPrefix.FromString(tag, out var tagWithoutPrefix).Prefix);
            Assert.Equal(name, tagWithoutPrefix);
        }

        [Fact]
        public void TagSearchCriteria_searches_the_keyword_with_its_prefix()
        {
            Assert.Equal("SYSTEM.KEYWORDS = SOME ARRAY['Alpha']", new TagSearchCriteria(TagPrefix.None, "Alpha").GetWhereSql());
            // The prefix and colon are kept in the keyword, and the quote in the name is doubled.
            Assert.Equal("SYSTEM.KEYWORDS = SOME ARRAY['app:Bob''s App']", new TagSearchCriteria(TagPrefix.App, "Bob's App").GetWhereSql());
        }

        [Fact]
        public void Library_files_are_the_snagx_and_mp4_files_in_any_case()
        {
            // Assert.Same shows FromString returns the shared instance itself.
            Assert.Same(FileType.SNAGX, FileType.FromString(".SnagX"));
            Assert.Null(FileType.FromString(".png"));
            Assert.True(LibraryUtils.IsLibraryFile("/library/Capture.MP4"));
            // Only the last extension counts, so a .tmp copy is not a library file.
            Assert.False(LibraryUtils.IsLibraryFile("/library/Capture.snagx.tmp"));
        }

        [Theory]
        [InlineData(@"\\server\share\Library", true)]
        [InlineData("", false)]
        [InlineData("Library", false)]
        public void PathIsNetworkPath_knows_unc_paths(string path, bool isNetwork)
        {
            // The empty path returns false before any drive lookup, and the relative "Library" is
            // not UNC and has no root to look up.
            Assert.Equal(isNetwork, SnagitCommonDotNet.Utilities.Directory.PathIsNetworkPath(path));
        }

        [Fact]
        public void Dates_are_added_newest_first()
        {
            var years = new ObservableCollection<YearItemViewModel>();
            // The years are added out of order, so the result depends on AddSorted alone.
            foreach (int year in new[] { 2022, 2024, 2023 })
            {
                years.AddSorted(new YearItemViewModel(year));
            }

            Assert.Equal([2024, 2023, 2022], years.Select(year => year.Date.Year));
        }
    }
}
