/*
 * Asynchronously gathers the library's tags into three groups: applications, web sites and other
 * tags.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.UI;

namespace Library
{
    public interface ITagsQuery
    {
        Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, TagGroupItemViewModel)> GetTagsAsync(CancellationToken cancellationToken);
    }
}
