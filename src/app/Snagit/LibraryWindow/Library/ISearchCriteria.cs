/*
 * Each criterion supplies one WHERE condition, which LibraryQuery adds after its own filters.
 */
namespace Library
{
    public interface ISearchCriteria
    {
        string GetWhereSql();
    }

    public interface IMediaTypeSearchCriteria : ISearchCriteria
    {
        FileType[] FileTypes { get; }
    }
}
