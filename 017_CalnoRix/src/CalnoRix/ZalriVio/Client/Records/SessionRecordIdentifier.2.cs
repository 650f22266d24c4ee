/*
 * Derives a session record's identifier from its machine GUID, session ID and login time; the base
 * lazy identifier class obtains it by calling GenerateId.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class SessionRecordIdentifier : LazyRecordIdentifier<paSessionRecord>
    {
        public SessionRecordIdentifier(paSessionRecord record) : 
            base(record)
        {
        }

        override protected string GenerateId(paSessionRecord session)
        {
            var m_sMachineGuid = session.oMachine.oGuid.ToString();
            var sessionId = session.oData.iSessionID.ToString();
            var sessionCreateTime = session.oData.GetPropertyValue<DateTime>(SessionRecord.SessionConstants.SESSION_CREATE_TIME);
            var loginTime = session.oData.GetPropertyValue<DateTime>(SessionRecord.SessionConstants.LOGIN_TIME);
            // Placeholder 3 selects the login time converted to UTC; for session 2 the result is
            // the GUID, then "S2", then 14 timestamp digits.
            string id = string.Format("{0}S{1}{3:yyyyMMddHHmmss}", m_sMachineGuid, sessionId, sessionCreateTime, loginTime.ToUniversalTime());
            return id;
        }
    }
}
