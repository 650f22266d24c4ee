/*
 * Reads a virtual machine record's properties by name and exposes them as typed, read-only values
 * through the RecordData helpers. The address values are parsed. Physical addresses are split out
 * of one delimited string, and MAC addresses are built from those pieces, with entries that
 * convert to an empty MacAddress dropped.
 */
using CalnoRix.ZalriVio.Client.SchemaFields;
using System;
using System.Data;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class VMRecordData : RecordData
    {

        public VMRecordData(paVirtualMachineRecord record) : base(record)
        {

        }

        public string VmName
        {
            get => GetStringProperty("vmName");
        }

        public string GuestHostName
        {
            get => GetStringProperty("GuestHostName");
        }
        public string[] PhysicalAddresses
        {
            get
            {
                var pa = GetStringProperty("sPhysicalAddresses");

                if (string.IsNullOrEmpty(pa))
                {
                    // A null or empty value gives an empty array, so callers can enumerate it
                    // without a null check.
                    return new string[0];
                }
                // Splits on CR, LF and semicolon and drops empty pieces. For example,
                // "a;b\r\n\r\nc" yields ["a","b","c"].
                return pa.Split(new char[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
        public string[] IPAddresses
        {
            get => GetMultiStringProperty("sIPAddresses");
        }
        public MacAddress[] MacAddresses
        {
            get
            {
                // Each piece goes through MacAddress's explicit conversion. Results whose IsEmpty
                // is true are filtered out, so the result can be shorter than PhysicalAddresses.
                var pa = this.PhysicalAddresses.
                    Select(a => (MacAddress)a).
                    Where(m => !m.IsEmpty).ToArray();
                return pa;
            }
        }
        public string HostId
        {
            get => GetStringProperty("HostKey");
        }
        public string HFolderPath
        {
            get => GetStringProperty("hFolderPath");
        }
    }
}
