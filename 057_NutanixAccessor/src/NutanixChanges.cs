/*
 * Pairs one item that identifies a record with a change type, making a single entry in a list of
 * collection changes.
 */
using NutanixDomain;

namespace NutanixAccessor
{
    public class NutanixChanges
    {
        public NutanixChanges(IRecordidentifier nutanixData, NutanixChangesType type)
        {
            NutanixData = nutanixData;
            ChangeType = type;
        }
        public NutanixChangesType ChangeType { get; set; }
        public IRecordidentifier NutanixData { get; set; }
    }
}
