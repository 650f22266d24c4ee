/*
 * Abstract base for cached data sets, recording when each set was last updated.
 */
using System;

namespace NutanixAccessor.Records
{
    public abstract class BaseData
    {
        public DateTime LastUpdate { get; set; }

    }
}
