/*
 * Holds a required name; HostPoolQueryExecutor fills it with host pool record names.
 */
using System;

namespace paConsole.UI.Services.FolderTree
{
    class AzureRegion
    {
        private readonly string _name;

        public AzureRegion(string name)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name => _name;
    }
}
