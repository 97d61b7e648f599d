/*
 * Marker subclasses that give the media-type query's three totals distinct types.
 */
namespace Library.UI
{
    public class AllFileTypeItemViewModel : CategoryItemViewModel
    {
    }

    public class ImageFileTypeItemViewModel : CategoryItemViewModel
    {
    }

    public class VideoFileTypeItemViewModel : CategoryItemViewModel
    {
    }
}
