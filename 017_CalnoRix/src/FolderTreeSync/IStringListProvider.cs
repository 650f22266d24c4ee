/*
 * Checks whether a name is registered and returns names filtered by an include-all flag.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal interface IStringListProvider
    {
        bool IsRegistered(string name);

        IReadOnlyCollection<string> GetFilteredNames(bool includeAll);
    }
}
