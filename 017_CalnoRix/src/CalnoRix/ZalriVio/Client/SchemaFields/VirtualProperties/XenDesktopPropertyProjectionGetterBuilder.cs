/*
 * Projects one named property of a XenDesktop resource record into a computed property. The
 * builder holds the source property name. BuildGetter passes that name, along with the record
 * taken from a record-based cache context, to a private projector, which looks up the name in the
 * record's Properties each time it is read.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class XenDesktopPropertyProjectionGetterBuilder : IPropertyGetterBuilder
    {
        string _sourceProperty;
        public XenDesktopPropertyProjectionGetterBuilder(string sourceProperty)
        {
            _sourceProperty = sourceProperty;
        }

        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // Only XenDesktop resource records are projected; any other record type becomes
                // null, and the projector then returns null.
                var record = rccc.Record as paXDResourceRecord;

                return new XenDesktopPropertyProjector(record, _sourceProperty);
            }

            return EmptyGetter.Empty;
        }

        private class XenDesktopPropertyProjector : IPropertyGetter
        {
            private paXDResourceRecord _record;
            string _sourceProperty;

            public XenDesktopPropertyProjector(paXDResourceRecord record, string sourceProperty)
            {
                _record = record;
                _sourceProperty = sourceProperty;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // Returns the stored Value as it is, looked up directly by indexer with the name
                // given at construction.
                return _record.Properties[_sourceProperty].Value;
            }
        }
    }
}
