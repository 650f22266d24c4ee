/*
 * Exposes the FQDN of the machine that a machine resource record points to. BuildGetter keeps the
 * resource record from a record-based cache context, and the private getter follows its oMachine
 * link on each read.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class ComputerResourceFQDNGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // Only machine resource records are kept; any other record type becomes null, and
                // the getter then returns null.
                var record = rccc.Record as paMachineResourceRecord;

                return new ResourceFqdnGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class ResourceFqdnGetter : IPropertyGetter
        {
            private paMachineResourceRecord _record;

            public ResourceFqdnGetter(paMachineResourceRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // ToString turns the FQDN value into plain text for the property.
                return _record.oMachine.FQDN.ToString();
            }
        }
    }

}
