/*
 * Loads the icons for a collection of tag items ahead of time, and looks up a tag's icon by its
 * prefix and name; the lookup may give null.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Library.UI;

namespace Library
{
    public interface ITagIconCache
    {
        Task CacheTagsAsync(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken);
        BitmapSource? GetIconForTag(TagPrefix tagPrefix, string tag);
    }
}
