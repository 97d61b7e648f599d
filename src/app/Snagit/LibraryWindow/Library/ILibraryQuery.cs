/*
 * Asynchronously lists the file paths of the library items that match the given search criteria.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library
{
    public interface ILibraryQuery
    {
        Task<IList<string>> GetItemPathsAsync(IList<ISearchCriteria> criteria, CancellationToken cancellationToken);
    }
}
