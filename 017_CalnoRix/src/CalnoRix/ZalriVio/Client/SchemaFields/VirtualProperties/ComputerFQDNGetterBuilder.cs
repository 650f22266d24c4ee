/*
 * Exposes the configured name of a machine record as a computed property. BuildGetter stores the
 * record from a record-based cache context in a private getter, which reads the name on each call.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class ComputerFQDNGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // A record of another type turns into null here, so the getter yields null for it.
                var record = rccc.Record as paMachineRecord;

                return new ComputerNameGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class ComputerNameGetter : IPropertyGetter
        {
            private paMachineRecord _record;

            public ComputerNameGetter(paMachineRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // Reads the name from the record's tree item configuration rather than from a
                // field on the record itself.
                return _record.TreeItemConfiguration.sName;
            }
        }
    }


}
