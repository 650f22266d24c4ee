/*
 * Projects one named property of a virtual machine record into a computed property. The builder
 * holds the source property name. BuildGetter passes that name, along with the record taken from a
 * record-based cache context, to a private projector, which looks up the name in the record's
 * Properties each time it is read.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class VirtualMachinePropertyProjectionGetterBuilder : IPropertyGetterBuilder
    {
        string _sourceProperty;
        public VirtualMachinePropertyProjectionGetterBuilder(string sourceProperty)
        {
            _sourceProperty = sourceProperty;
        }

        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // Only virtual machine records are projected; any other record type becomes null,
                // and the projector returns null for it.
                var record = rccc.Record as paVirtualMachineRecord;

                return new VirtualMachinePropertyProjector(record, _sourceProperty);
            }

            return EmptyGetter.Empty;
        }

        private class VirtualMachinePropertyProjector : IPropertyGetter
        {
            private paVirtualMachineRecord _record;
            string _sourceProperty;

            public VirtualMachinePropertyProjector(paVirtualMachineRecord record, string sourceProperty)
            {
                _record = record;
                _sourceProperty = sourceProperty;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // Returns the stored Value as it is, looked up directly by indexer rather than by
                // TryGetValue, with no conversion.
                return _record.Properties[_sourceProperty].Value;
            }
        }
    }
}
