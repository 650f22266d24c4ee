/*
 * Checks whether a name is registered and lists names, with a flag to include all of them.
 */
using System.Collections.Generic;

namespace A
{
    internal interface INameRegistry
    {
        bool Contains(string name);

        IReadOnlyCollection<string> GetNames(bool includeAll);
    }
}
