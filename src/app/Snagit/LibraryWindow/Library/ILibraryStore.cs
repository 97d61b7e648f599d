/*
 * Describes the store as the queries see it: status, database and folders. The interop extension
 * also lets the watchers set the status and report changes.
 */
using System;

namespace Library
{
    public interface ILibraryStore : IDisposable
    {
        LibraryStoreStatus Status { get; }
        IDatabase Database { get; }
        string LibraryDirectory { get; }
        string LibraryMetadataDirectory { get; }
    }

    public interface ILibraryStoreInterop : ILibraryStore
    {
        bool EnableStatusWatching { get; }
        void ChangeStatus(LibraryStoreStatus newStatus, LibraryStoreStatusDetail newStatusDetail);
        void NotifyStoreChanged();
    }
}
