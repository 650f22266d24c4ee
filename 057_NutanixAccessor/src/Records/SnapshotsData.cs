/*
 * Snapshot data set: a dictionary of Snapshots objects keyed by string.
 */
using System.Collections.Generic;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class SnapshotsData: BaseData
    {
        public Dictionary<string, Snapshots> Snapshots { get; set; }
    }
}
