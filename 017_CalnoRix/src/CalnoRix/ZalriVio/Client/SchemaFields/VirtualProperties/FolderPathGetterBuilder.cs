/*
 * Exposes a record's folder path as a computed property. BuildGetter accepts every record type
 * from a record-based cache context, and the private getter reads sFolderPath on each call.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class FolderPathGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                return new FolderPathGetter(rccc.Record);
            }

            return EmptyGetter.Empty;
        }

        private class FolderPathGetter : IPropertyGetter
        {
            private paRecord _record;

            public FolderPathGetter(paRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                // If no record is present, the result is an empty string instead of null.
                if (_record == null)
                    return string.Empty;

                return _record.sFolderPath;

            }
        }
    }
}
