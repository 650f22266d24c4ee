using CalnoRix.ZalriVio.Client.SchemaFields;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// The update context of a session record: it keeps the session's state from before the
    /// update, so the incidents code can tell which state change the update made.
    /// </summary>
    public class SessionPropertyUpdateContext : RecordPropertyUpdateContext
    {
        public SessionPropertyUpdateContext(paRecord record)
            : base(record)
        {
            var state = record?.GetPropertyValue("eConnectState");
            if (state != null)
            {
                BeforeState = (e_SessionState)state;
            }
        }

        public e_SessionState BeforeState { get; }
    }
}
