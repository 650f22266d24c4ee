/*
 * A mutable tree node that holds required folder details and a list of child folders. Children
 * keep their insertion order, and neither duplicates nor null children are rejected.
 */
using System;
using System.Collections.Generic;

namespace paConsole.UI.Services.FolderTree
{
    class Folder : IFolder
    {
        private readonly FolderDetails _data;
        private readonly List<IFolder> _children = new List<IFolder>();

        public Folder(FolderDetails data)
        {
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public IReadOnlyCollection<IFolder> Children => _children.AsReadOnly();

        public FolderDetails Data => _data;

        public void Add(IFolder child)
        {
            _children.Add(child);
        }

        public void AddRange(IEnumerable<IFolder> children)
        {
            _children.AddRange(children);
        }
    }
}
