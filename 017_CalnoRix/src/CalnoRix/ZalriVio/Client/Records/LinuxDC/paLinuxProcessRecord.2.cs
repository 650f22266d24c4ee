/*
 * Process record subtype that adds a PPID value, read from the record's properties by that key.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC;

public class paLinuxProcessRecord : paProcessRecord
{
    public paLinuxProcessRecord(ProcessRecordCreationParams param) : base(param)
    {
    }

    public string PPID => TryGetPropertiesValue("PPID");
}
