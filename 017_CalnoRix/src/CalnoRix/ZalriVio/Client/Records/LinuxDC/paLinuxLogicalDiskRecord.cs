/*
 * Linux logical disk record that adds nothing to paLogicalDiskRecord beyond its own type.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Storage;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxLogicalDiskRecord : paLogicalDiskRecord
    {
        public paLinuxLogicalDiskRecord(LogicalDiskRecordCreationParams param) : base(param)
        {
        }
    }
}
