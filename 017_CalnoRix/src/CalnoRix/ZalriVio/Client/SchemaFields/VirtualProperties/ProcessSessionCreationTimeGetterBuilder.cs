/*
 * Exposes the creation time of a process's session as a computed property. BuildGetter keeps the
 * process record from a record-based cache context. On each read, the private getter moves from
 * the process to its session record and fetches "SessionCreateTime" from it.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// Definition:
    /// Return the creation time of the session of the process
    /// </summary>
    public class ProcessSessionCreationTimeGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                var record = rccc.Record as paProcessRecord;

                return new SessionCreationTimeGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class SessionCreationTimeGetter : IPropertyGetter
        {
            private paProcessRecord _record;

            public SessionCreationTimeGetter(paProcessRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // A missing session, or a session record of another type, becomes null and gives a
                // null result.
                var sessionRecord = _record.SessionRecord as paSessionRecord;

                if (sessionRecord == null)
                    return null;

                // Reads the value by property name from the session record, so it comes back as an
                // object with no type conversion.
                return sessionRecord.GetPropertyValue("SessionCreateTime");
            }
        }
    }
}
