/*
 * Exposes a machine record's readiness flag as a computed property. BuildGetter stores the record
 * from a record-based cache context, and the private getter reads the flag each time it is asked.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class ComputerIsConnectedGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // The as cast gives null for other record types, and the getter reports null for
                // those.
                var record = rccc.Record as paMachineRecord;

                return new ComputerIsConnectedGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class ComputerIsConnectedGetter : IPropertyGetter
        {
            private paMachineRecord _record;

            public ComputerIsConnectedGetter(paMachineRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // The boolean is boxed, so callers get true, false, or null when no machine record
                // is attached.
                return _record.IsReady;
            }
        }
    }

}
