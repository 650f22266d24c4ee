/*
 * A mutable tree node that pairs required SyncFolderDetails with child folders. The tree provider
 * builds these nodes, and HostPoolFolderTree reads Data and Children to make its view nodes.
 */
using System;
using System.Collections.Generic;

namespace paConsole.UI.Services.FolderTree
{
    class SyncFolder : ISyncFolder
    {
        private readonly SyncFolderDetails _data;
        private readonly List<ISyncFolder> _children = new List<ISyncFolder>();

        public SyncFolder(SyncFolderDetails data)
        {
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        /// <summary>
        /// This is a read-only view over the live list, so later Add calls show through it.
        /// </summary>
        public IReadOnlyCollection<ISyncFolder> Children => _children.AsReadOnly();

        public SyncFolderDetails Data => _data;

        public void Add(ISyncFolder child)
        {
            _children.Add(child);
        }

        public void AddRange(IEnumerable<ISyncFolder> children)
        {
            _children.AddRange(children);
        }
    }
}
