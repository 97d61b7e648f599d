/*
 * Implements the store interface for tests with a settable status and folder. It records each
 * ChangeStatus call in order and releases a semaphore on each NotifyStoreChanged, so a test can
 * wait for a change raised on another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Library.Tests
{
    // The test's own store: it records the status changes and store changes, and fails any touch of a database it wasn't given
    sealed class TestLibraryStore : ILibraryStoreInterop
    {
        public LibraryStoreStatus Status { get; set; } = LibraryStoreStatus.EnabledFullFunctionality;
        public IDatabase? GivenDatabase { get; set; }
        /// <summary>
        /// Throws unless a database was given, so a test fails when a query reaches the database it
        /// should have skipped.
        /// </summary>
        public IDatabase Database => GivenDatabase ?? throw new InvalidOperationException("The database was touched");
        public string LibraryDirectory { get; set; } = "";
        /// <summary>
        /// The metadata folder sits directly under the library folder.
        /// </summary>
        public string LibraryMetadataDirectory => Path.Combine(LibraryDirectory, ".metadata");
        public bool EnableStatusWatching { get; set; } = true;

        public List<(LibraryStoreStatus, LibraryStoreStatusDetail)> StatusChanges { get; } = new();
        /// <summary>
        /// Starts at zero, so Wait blocks until the first notification arrives.
        /// </summary>
        public SemaphoreSlim StoreChanged { get; } = new(0);

        public void ChangeStatus(LibraryStoreStatus newStatus, LibraryStoreStatusDetail newStatusDetail)
        {
            StatusChanges.Add((newStatus, newStatusDetail));
        }

        public void NotifyStoreChanged()
        {
            StoreChanged.Release();
        }

        public void Dispose()
        {
        }
    }
}
