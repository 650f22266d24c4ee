/*
 * Exposes a machine record's "sOSVersion" entry as a computed property. BuildGetter keeps the
 * machine record from a record-based cache context. On each read, the private getter looks the
 * entry up by key in the record's Properties.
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
    public class ComputerSolveAliasOsVersionGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (!(context is RecordCacheCreationContext rccc))
                return EmptyGetter.Empty;

            // A record that is not a machine record becomes null, so its getter always returns
            // null.
            var record = rccc.Record as paMachineRecord;

            return new SolveAliasOsVersionGetter(record);
        }

        private class SolveAliasOsVersionGetter : IPropertyGetter
        {
            private paMachineRecord _record;

            public SolveAliasOsVersionGetter(paMachineRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                RecordProperty osVersionProperty;
                // TryGetValue lets a record that lacks the key give null instead of an error.
                bool result = _record.Properties.TryGetValue("sOSVersion", out osVersionProperty);

                if (!result)
                    return null;

                // Returns the stored property's raw Value without any conversion.
                return osVersionProperty.Value;
            }
        }

    }

}
