using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Converts between entity type sets and the older single-number form, in which each entity
    /// type is one bit. Types whose value is not a single bit have no place in that number.
    /// </summary>
    public static class EntityTypeHelper
    {
        private static readonly eEntityType[] SingleBitTypes = Enum.GetValues(typeof(eEntityType))
            .Cast<eEntityType>()
            .Where(et => et != eEntityType.None && ((ulong)et & ((ulong)et - 1)) == 0)
            .ToArray();

        public static EntityTypeSet FromLegacyFlagsValue(long flags)
        {
            return EntityTypeSet.For(SingleBitTypes.Where(et => ((ulong)flags & (ulong)et) != 0));
        }

        public static long GetLegacyFlagsValue(IEnumerable<eEntityType> entityTypes)
        {
            long flags = 0;
            foreach (var et in entityTypes.Where(SingleBitTypes.Contains))
            {
                flags |= (long)et;
            }
            return flags;
        }
    }
}
