/*
 * The coarse status decides whether queries run at all, since LibraryQuery returns nothing when it
 * is Disabled. The detail says why, such as a network folder or a folder outside the index.
 */
using System;

namespace Library
{
    public enum LibraryStoreStatus
    {
        EnabledFullFunctionality,
        Disabled
    }

    public enum LibraryStoreStatusDetail
    {
        EnabledFullFeatures,
        EnabledNetwork,
        DisabledServiceNotRunning,
        DisabledFolderNotIndexed
    }

    public class LibraryStoreChangedEventArgs : EventArgs
    {
        public bool DirectoryChanged { get; set; }
    }
}
