/*
 * Equality comparer for DrillDownRules types: two items match only when both are non-null, equal
 * under ==, and share the same Enabled value.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Config;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class DrillDownComparer<T> : IEqualityComparer<T> where T : DrillDownRules
    {
        public DrillDownComparer() { }
        public bool Equals(T first, T second)
        {
            // Both sides being null also gives false.
            if (first == null || second == null)
            {
                return false;
            }

            // We are not comparing rules, only if they are active
            var equal = first == second && first.Enabled == second.Enabled;

            return equal;
        }

        public int GetHashCode(T obj)
        {
            // A constant hash puts every item in one bucket, so hashed collections decide matches
            // by Equals alone.
            return 0;
        }
    }
}
