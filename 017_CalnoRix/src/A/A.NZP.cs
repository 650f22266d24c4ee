/*
 * Treats two computer tree items as equal when their names match ordinally ignoring case, so
 * hashed collections see them as one computer.
 */
using CalnoRix.ZalriVio.Client;
using System;
using System.Collections.Generic;

namespace A
{
    internal class ComputerNameComparer : IEqualityComparer<cuComputerTreeItem>
    {
        public bool Equals(cuComputerTreeItem x, cuComputerTreeItem y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null) 
                return false;
            return string.Equals(x.sName, y.sName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(cuComputerTreeItem obj)
        {
            // A null name hashes to 0, consistent with Equals, since two null names compare equal.
            return obj.sName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.sName);
        }
    }
}
