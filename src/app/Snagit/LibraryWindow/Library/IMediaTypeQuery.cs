/*
 * Asynchronously counts library items in total, as images and as videos, and returns one item per
 * year in the same tuple.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.UI;

namespace Library
{
    public interface IMediaTypeQuery
    {
        Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypesAsync(CancellationToken cancellationToken);
    }
}
