/*
 * Tag items whose subclass fixes the prefix: plain tags have none, and application and web-site
 * items carry app and web.
 */
namespace Library.UI
{
    public class TagItemViewModel : CategoryItemViewModel
    {
        public virtual TagPrefix Prefix => TagPrefix.None;
    }

    public class ApplicationItemViewModel : TagItemViewModel
    {
        public override TagPrefix Prefix => TagPrefix.App;
    }

    public class WebSiteItemViewModel : TagItemViewModel
    {
        public override TagPrefix Prefix => TagPrefix.Web;
    }
}
