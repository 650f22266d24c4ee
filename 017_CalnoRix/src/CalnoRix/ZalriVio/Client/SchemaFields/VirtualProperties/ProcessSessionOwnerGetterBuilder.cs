/*
 * Exposes the session that owns a process as a computed property. BuildGetter keeps the process
 * record from a record-based cache context. The private getter moves to the session record and
 * returns the session's identifier, but only when the session is flagged for inclusion.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// Definition:
    /// Return the session owner of the process
    /// </summary>
    public class ProcessSessionOwnerGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                var record = rccc.Record as paProcessRecord;

                return new SessionOwnerGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class SessionOwnerGetter : IPropertyGetter
        {
            private paProcessRecord _record;

            public SessionOwnerGetter(paProcessRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // A missing session, or a session record of another type, gives null.
                var sessionRecord = _record.SessionRecord as paSessionRecord;

                if (sessionRecord == null)
                    return null;

                // Access denied and such
                if (!sessionRecord.ShouldIncludeActivity)
                    return null;

                // The result is the session's record identifier as a string rather than the
                // session object itself, so the property holds a plain value.
                return sessionRecord.GetRecordIdentifier().ToString();
            }
        }
    }
}
