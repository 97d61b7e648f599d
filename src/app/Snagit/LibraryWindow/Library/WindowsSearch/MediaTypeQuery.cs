/*
 * Counts the library's indexed files by media type and by local encoding date with one grouped
 * Windows Search query. GetTypesAsync moves the work onto a pool thread. GetTypes runs the GROUP
 * ON file-extension query from BuildSqlString; each outer row is one extension, and its chapter
 * column holds one child row per file. Each child row adds to that extension's count and, when its
 * encoding date reads cleanly, to a year/month/day tree. After each outer row, its count is added
 * to the video, image and all totals by file type. When the store is disabled or no database
 * command is available, zeroed items and an empty year list are returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Library.UI;

namespace Library.WindowsSearch
{
    sealed class MediaTypeQuery : IMediaTypeQuery
    {
        private readonly ILibraryStore _libraryStore;

        #region Constructor

        public MediaTypeQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Task.Run unwraps the async lambda's task, so the awaits inside GetTypes continue on pool
        /// threads rather than the UI thread.
        /// </summary>
        public async Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypesAsync(CancellationToken cancellationToken)
        {
            // Switch to a non-ui thread and get the types
            return await Task.Run(() => GetTypes(cancellationToken));
        }

        #endregion Public Methods

        #region Query Methods

        private async Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypes(CancellationToken cancellationToken)
        {
            var allItem = new AllFileTypeItemViewModel();
            var imageItem = new ImageFileTypeItemViewModel();
            var videoItem = new VideoFileTypeItemViewModel();
            var years = new ObservableCollection<YearItemViewModel>();

            // Lookup tables keyed by (year), (year, month) and (year, month, day). Each tree node
            // is created and inserted into its parent's collection only once, then reused for
            // later files with the same date.
            var yearsDict = new Dictionary<int, YearItemViewModel>();
            var monthsDict = new Dictionary<(int, int), MonthItemViewModel>();
            var daysDict = new Dictionary<(int, int, int), DayItemViewModel>();

            // A null command means no search connection could be opened; the empty results below
            // are then returned unchanged.
            if (_libraryStore.Status != LibraryStoreStatus.Disabled && _libraryStore.Database.Query(BuildSqlString()) is { } command)
            {
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken))
                {
                    // Get the type
                    int iColFileExtension = reader.GetOrdinal(Properties.FileExtension);
                    // The chapter column holds the grouped child rows, one per file with this
                    // extension.
                    int iColSubRows = reader.GetOrdinal(QueryConstants.HierachicalRows);
                    string fileExt = "";
                    bool validExt = false;
                    // A null extension still lets its files feed the date tree, but leaves them
                    // out of every type total.
                    if (!reader.IsDBNull(iColFileExtension))
                    {
                        fileExt = reader.GetString(iColFileExtension);
                        validExt = true;
                    }

                    // Get the counts
                    int count = 0;
                    if (!reader.IsDBNull(iColSubRows))
                    {
                        using var subRowReader = reader.GetData(iColSubRows);
                        int iSubColumnDateEncoded = subRowReader.GetOrdinal(Properties.DateEncoded);
                        while (await subRowReader.ReadAsync(cancellationToken))
                        {
                            // Counted before the date is checked, so files with a null or
                            // unreadable date still count toward their type.
                            count++;
                            var date = DateTime.MinValue;
                            if (!subRowReader.IsDBNull(iSubColumnDateEncoded))
                            {
                                try
                                {
                                    date = subRowReader.GetDateTime(iSubColumnDateEncoded);
                                    // Grouping uses local time. A UTC value late on a year's last
                                    // day can fall into the next year in zones ahead of UTC.
                                    date = date.ToLocalTime();
                                    var year = date.Year;
                                    var month = date.Month;
                                    var day = date.Day;

                                    // Build up the dates
                                    if (!yearsDict.TryGetValue(year, out var yearViewModel))
                                    {
                                        yearViewModel = new YearItemViewModel(year);
                                        years.AddSorted(yearViewModel);
                                        yearsDict[year] = yearViewModel;
                                    }
                                    // Each file increments exactly one year, one month and one day
                                    // node, so a year's count equals the sum of its months.
                                    yearViewModel.Count++;

                                    // Build up the months
                                    if (!monthsDict.TryGetValue((year, month), out var monthViewModel))
                                    {
                                        monthViewModel = new MonthItemViewModel(year, month);
                                        yearViewModel.Children.AddSorted(monthViewModel);
                                        monthsDict[(year, month)] = monthViewModel;
                                    }
                                    monthViewModel.Count++;

                                    // Build up the days
                                    if (!daysDict.TryGetValue((year, month, day), out var dayViewModel))
                                    {
                                        dayViewModel = new DayItemViewModel(year, month, day);
                                        monthViewModel.Children.AddSorted(dayViewModel);
                                        daysDict[(year, month, day)] = dayViewModel;
                                    }
                                    dayViewModel.Count++;
                                }
                                catch (Exception)
                                {
                                    // Invalid data for the date
                                }
                            }
                        }
                    }

                    // Acumulate the counts into the various types
                    if (validExt)
                    {
                        // Image or Video
                        var fileType = FileType.FromString(fileExt);
                        // Only MP4 counts as video and only SNAGX as image; other recognised types
                        // count only toward All. An extension FileType.FromString does not
                        // recognise (null) counts nowhere.
                        if (fileType == FileType.MP4)
                            videoItem.Count += count;
                        else if (fileType == FileType.SNAGX)
                            imageItem.Count += count;

                        // All type
                        if (fileType != null)
                            allItem.Count += count;
                    }
                }
            }

            return (allItem, imageItem, videoItem, years);
        }

        /// <summary>
        /// Produces GROUP ON SYSTEM.FILEEXTENSION OVER( SELECT SYSTEM.ITEMURL,
        /// SYSTEM.FILEEXTENSION, SYSTEM.MEDIA.DATEENCODED FROM SYSTEMINDEX WHERE (extension filter)
        /// AND DIRECTORY='library dir' ). The directory path is quote-escaped by SqlString.
        /// </summary>
        private string BuildSqlString()
        {
            string sFilterExtensions = WindowsSearchSqlHelper.BuildFileTypeString(FileType.All);
            string sDirectory = WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory);
            string sWhere = WindowsSearchSqlHelper.BuildWhereClause([sFilterExtensions, sDirectory]);

            string sSQL;
            sSQL = "GROUP ON ";
            sSQL += Properties.FileExtension;
            sSQL += " OVER( ";
            sSQL += "SELECT ";
            sSQL += Properties.ItemUrl;
            sSQL += ", " + Properties.FileExtension;
            sSQL += ", " + Properties.DateEncoded;
            sSQL += " FROM " + QueryConstants.SystemIndex + " ";
            sSQL += sWhere + " )";
            return sSQL;
        }

        #endregion Query Methods
    }
}
