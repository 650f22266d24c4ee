/*
 * Exposes a machine record's last error text as a computed property value. BuildGetter takes the
 * record from a record-based cache context and hands it to a private getter. Each GetPropertyValue
 * call then reads sLastError from that stored record when it is called, so the value reflects the
 * record's state at read time.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.ServiceDiscovery.Common;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class ComputerConnectionErrorGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            // Any context that is not record-based gets the shared empty getter, so no per-record
            // getter is built.
            if (!(context is RecordCacheCreationContext rccc))
                return EmptyGetter.Empty;

            // A record that is not a machine record becomes null here, and the getter then returns
            // null.
            var record = rccc.Record as paMachineRecord;

            return new ComputerConnectionErrorGetter(record);
        }

        private class ComputerConnectionErrorGetter : IPropertyGetter
        {
            private paMachineRecord _record;

            public ComputerConnectionErrorGetter(paMachineRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                return _record.sLastError;
            }
        }
    }

}
