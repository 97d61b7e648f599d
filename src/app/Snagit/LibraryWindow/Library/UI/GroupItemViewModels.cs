/*
 * Marker subclasses that give the three tag groups distinct types; each group holds its tags as
 * children.
 */
namespace Library.UI
{
    public class ApplicationGroupItemViewModel : CategoryItemViewModel
    {
    }

    public class WebSiteGroupItemViewModel : CategoryItemViewModel
    {
    }

    public class TagGroupItemViewModel : CategoryItemViewModel
    {
    }
}
