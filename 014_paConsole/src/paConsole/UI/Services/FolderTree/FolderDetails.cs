/*
 * An immutable folder description: name, path, region and kind. Each string is required, so a null
 * string throws ArgumentNullException.
 */
using System;

namespace paConsole.UI.Services.FolderTree
{
    class FolderDetails
    {
        private readonly string _name;
        private readonly string _path;
        private readonly string _region;

        public FolderDetails(string name, string path, string region, FolderType type)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _path = path ?? throw new ArgumentNullException(nameof(path));
            _region = region ?? throw new ArgumentNullException(nameof(region));
            Type = type;
        }

        public string Name => _name;

        public string Path => _path;

        public string Region => _region;

        public FolderType Type { get; }

        public enum FolderType
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 matches none of the named kinds.
            /// </summary>
            Subscription = 1,
            Region,
            ResourceGroup,
        }
    }
}
