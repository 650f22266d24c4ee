/*
 * Exposes a record's creation time as a computed property. BuildGetter accepts every record type
 * from a record-based cache context, and the private getter reads dWhenRecordCreated on each call.
 */
using System;
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class WhenCreatedGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                var record = rccc.Record;

                return new CreatedTimeGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class CreatedTimeGetter : IPropertyGetter
        {
            private paRecord _record;

            public CreatedTimeGetter(paRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                // If no record is present, DateTime.MinValue is returned instead of null, so
                // consumers always receive a date value.
                if (_record == null)
                    return DateTime.MinValue;

                return _record.dWhenRecordCreated;
            }
        }
    }
}
