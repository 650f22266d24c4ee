/*
 * An immutable pair of a region and a name. The constructor throws ArgumentNullException if either
 * one is null.
 */
using System;

namespace paConsole.UI.Services.FolderTree
{
    class ResourceGroupTreeData
    {
        private readonly string _region;
        private readonly string _name;

        public ResourceGroupTreeData(string region, string name)
        {
            _region = region ?? throw new ArgumentNullException(nameof(region));
            _name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Region => _region;

        public string Name => _name;
    }
}
