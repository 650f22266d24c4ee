/*
 * Linux process record that adds a PPID value, read as a string from its properties.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxProcessRecord : paProcessRecord
    {
        public string PPID => TryGetPropertiesValue("PPID");

        public paLinuxProcessRecord(ProcessRecordCreationParams param) : base(param)
        {
        }
    }
}
