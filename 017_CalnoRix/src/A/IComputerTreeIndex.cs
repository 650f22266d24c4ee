/*
 * Index from computer names to their tree paths, with lookup, adding from tree items, removal and
 * clearing.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace A
{
    internal interface IComputerTreeIndex
    {
        bool Contains(string computerName);

        IEnumerable<string> GetPaths(string computerName);

        void Add(cuComputerTreeItem item);

        void Remove(string computerName);

        void Clear();
    }
}
