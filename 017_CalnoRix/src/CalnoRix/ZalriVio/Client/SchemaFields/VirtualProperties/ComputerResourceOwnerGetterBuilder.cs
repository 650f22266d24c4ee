/*
 * Exposes, as a computed property, the identity of the machine that a machine resource record
 * belongs to. BuildGetter keeps the resource record from a record-based cache context, and the
 * private getter follows the record's oMachine link each time it is read.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class ComputerResourceOwnerGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // Other record types become null here, and the getter returns null for them.
                var record = rccc.Record as paMachineResourceRecord;

                return new ResourceOwnerGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class ResourceOwnerGetter : IPropertyGetter
        {
            private paMachineResourceRecord _record;

            public ResourceOwnerGetter(paMachineResourceRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // The value is the machine's record identifier turned into a string, not the
                // machine record object.
                return _record.oMachine.GetRecordIdentifier().ToString(); // to avoid indi the actual record
            }
        }
    }

}
