/*
 * Loads tag icon PNGs from the library's .metadata folder into memory, so icons can be handed out
 * later without reading files. CacheTagsAsync walks a list of category items on a pool thread.
 * CacheTag loads each tag item's icon once from .metadata/prefix/tag.png. GetIconForTag only reads
 * what was already cached. Icons are keyed by prefix and the original tag name, while the file
 * path uses the name stripped of invalid file-name characters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows.Media.Imaging;
using Library.UI;
using System.Threading.Tasks;

namespace Library.WindowsSearch
{
    public class TagIconCache : ITagIconCache
    {
        private readonly ILibraryStore _libraryStore;

        /// <summary>
        /// Holds only successfully loaded icons. A tag whose file is missing or unreadable has no
        /// entry, so it is tried again on the next CacheTagsAsync.
        /// </summary>
        private Dictionary<(TagPrefix, string), BitmapSource> _cache = new();

        #region Constructor

        public TagIconCache(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        #endregion Constructor

        #region Helpers

        private string GetTagPath(TagPrefix prefix, string tag)
        {
            return Path.Combine(_libraryStore.LibraryMetadataDirectory, prefix.Prefix, tag + ".png");
        }

        #endregion Helpers

        #region Public Methods

        public async Task CacheTagsAsync(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken)
        {
            // A null list is ignored rather than throwing.
            if (items != null)
            {
                await Task.Run(() => CacheTags(items, cancellationToken));
            }
        }

        private void CacheTags(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken)
        {
            foreach (var item in items)
            {
                // Checked between items; cancellation surfaces as an OperationCanceledException
                // from CacheTagsAsync.
                cancellationToken.ThrowIfCancellationRequested();
                if (item is TagItemViewModel tagItem)
                {
                    CacheTag(tagItem.Prefix, tagItem.Name);
                }
            }
        }

        private void CacheTag(TagPrefix prefix, string tag)
        {
            try
            {
                if (!_cache.ContainsKey((prefix, tag)))
                {
                    // Removes characters not allowed in file names. A tag a/b loads a file named
                    // ab.png but is still cached under a/b.
                    string tagSafe = string.Concat(tag.Split(Path.GetInvalidFileNameChars()));
                    string sPath = GetTagPath(prefix, tagSafe);
                    if (File.Exists(sPath))
                    {
                        var image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad reads the whole file during EndInit, so the file is not held open
                        // afterwards. Freeze lets the bitmap, built on a pool thread, be used from
                        // the UI thread.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.UriSource = new Uri(sPath);
                        image.EndInit();
                        image.Freeze();

                        _cache[(prefix, tag)] = image;
                    }
                }
            }
            catch (Exception)
            {
                // If the icon cannot be loaded, no icon is cached for the tag
            }
        }

        /// <summary>
        /// Returns null for any tag not yet cached, including ones whose icon file does not exist.
        /// </summary>
        public BitmapSource? GetIconForTag(TagPrefix tagPrefix, string tag)
        {
            _cache.TryGetValue((tagPrefix, tag), out var image);
            return image;
        }

        #endregion Public Methods
    }
}
