/*
 * Supplies the raw value for a session-account incident property: for a SessionBySession incident
 * whose record is a paSessionRecord it returns the record's past-or-present account name, and in
 * every other case it defers to the base lookup. The inherited WriteIncdientProperty calls this
 * override and then formats or encrypts the value.
 */
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentSessionAccountPropertyWriter : IncidentsEncryptedPropertyWriter
    {
        public IncidentSessionAccountPropertyWriter()
        {
        }

        public override object GetIncidentPropertyValueRaw(IncidentWriterEventArgs e)
        {
            // If e is not a ZalriVioIncidentEventArg, arg is null and the next line throws.
            ZalriVioIncidentEventArg arg = e as ZalriVioIncidentEventArg;
            if (arg.Incident.IncidentType == eIncidentType.SessionBySession)
            {
                paSessionRecord sessionRecord = arg.Record as paSessionRecord;
                if (sessionRecord != null)
                {
                    var retVal = sessionRecord.GetAccountNamePastOrPresent();
                    return retVal;
                }
            }

            return base.GetIncidentPropertyValueRaw(e);
        }
    }

}
