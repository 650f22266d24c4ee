/*
 * Treats two cuComputerTreeItem objects as equal when their sName values match, ignoring case.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal class ComputerTreeItemNameComparer : IEqualityComparer<cuComputerTreeItem>
    {
        public bool Equals(cuComputerTreeItem x, cuComputerTreeItem y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;

            return string.Equals(x.sName, y.sName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(cuComputerTreeItem obj)
        {
            // Hashes with the same ordinal ignore-case rule as Equals, so equal names always hash
            // alike. A null sName hashes to 0.
            return obj.sName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.sName);
        }
    }
}
