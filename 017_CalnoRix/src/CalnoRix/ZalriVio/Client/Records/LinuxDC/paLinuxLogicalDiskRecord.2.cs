/*
 * Logical disk record subtype that adds nothing; its constructor only forwards parameters to the
 * base.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Storage;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC;

public class paLinuxLogicalDiskRecord : paLogicalDiskRecord
{
    public paLinuxLogicalDiskRecord(LogicalDiskRecordCreationParams param) : base(param)
    {
    }
}
