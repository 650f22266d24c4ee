/*
 * An immutable name, path and kind of a sync folder. The name and path must not be null.
 */
using System;

namespace paConsole.UI.Services.FolderTree
{
    class SyncFolderDetails
    {
        private readonly string _name;
        private readonly string _path;

        public SyncFolderDetails(string name, string path, SyncFolderType type)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _path = path ?? throw new ArgumentNullException(nameof(path));
            Type = type;
        }

        public string Name => _name;

        public string Path => _path;

        public SyncFolderType Type { get; }

        public enum SyncFolderType
        {
            /// <summary>
            /// The values start at 0, and their order sets the sibling order in HostPoolFolderTree:
            /// subscription, then AVD, then host pool.
            /// </summary>
            Subscription = 0,
            AzureVirtualDesktop,
            HostPool,
        }
    }
}
