/*
 * Exposes a record's read-only Guid alongside a partition Guid that can be set.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.BaseClasses
{
    public interface IPartitionAbleRecord
    {
        Guid RecordGuid { get; }
        Guid PartitionId { get; set; }
    }
}
