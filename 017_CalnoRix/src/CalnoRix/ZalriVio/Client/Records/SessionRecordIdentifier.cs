/*
 * Builds a session record's ID from the machine GUID, the session number and the login time read
 * from the record's data properties.
 */
using paClient.Core;
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class SessionRecordIdentifier : LazyRecordIdentifier<paSessionRecord>
    {
        public SessionRecordIdentifier(paSessionRecord record) : base(record)
        {
        }

        protected override string GenerateId(paSessionRecord session)
        {
            string machineGuid = session.oMachine.oGuid.ToString();
            string sessionId = session.oData.iSessionID.ToString();
            DateTime sessionCreateTime = session.oData.GetPropertyValue<DateTime>("SessionCreateTime");
            DateTime dtLoginTime = session.oData.GetPropertyValue<DateTime>("dtLoginTime");
            // Only the login time goes into the ID. Session 3 gives the GUID, then S3, then the
            // UTC login time as fourteen digits.
            return $"{machineGuid}S{sessionId}{dtLoginTime.ToUniversalTime():yyyyMMddHHmmss}";
        }
    }
}
