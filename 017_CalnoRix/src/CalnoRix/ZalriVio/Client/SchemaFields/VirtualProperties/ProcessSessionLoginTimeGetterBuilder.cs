/*
 * Exposes the login time of a process's session as a computed property. BuildGetter keeps the
 * process record from a record-based cache context. On each read, the private getter moves from
 * the process to its session record and fetches "dtLoginTime" from it.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// Definition:
    /// Return the login time of the session
    /// </summary>
    public class ProcessSessionLoginTimeGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                var record = rccc.Record as paProcessRecord;

                return new SessionLoginTimeGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class SessionLoginTimeGetter : IPropertyGetter
        {
            private paProcessRecord _record;

            public SessionLoginTimeGetter(paProcessRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                var sessionRecord = _record.SessionRecord as paSessionRecord;

                // When the process has no session record of the expected type, the property is
                // null and not a default time.
                if(sessionRecord == null)
                    return null;

                // Reads the value by property name, so it is returned as an untyped object just as
                // the session record stores it.
                return sessionRecord.GetPropertyValue("dtLoginTime");

            }
        }
    }
}
