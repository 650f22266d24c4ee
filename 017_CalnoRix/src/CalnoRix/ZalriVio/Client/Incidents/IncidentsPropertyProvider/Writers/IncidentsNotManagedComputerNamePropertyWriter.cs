/*
 * Writes the identity of the incident's record through the shared EncryptProperty, so it is
 * encrypted when the property is flagged as encrypted.
 */
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentsNotManagedComputerNamePropertyWriter : IIncidentPropertyWriter
    {
        public IncidentsNotManagedComputerNamePropertyWriter()
        {

        }

        public object WriteIncdientProperty(IncidentWriterEventArgs e)
        {
            // A non-string identity becomes null here; if the property is encrypted,
            // Convert.ToString then turns that null into an empty string before encryption.
            string stringRetVal = GetIncidentPropertyValueRaw(e) as string;

            object retVal =
                IncidentsEncryptedPropertyWriter.EncryptProperty(e.Property.IsEncrypted, stringRetVal);

            return retVal;
        }

        public object GetIncidentPropertyValueRaw(IncidentWriterEventArgs e)
        {
            ZalriVioIncidentEventArg arg = e as ZalriVioIncidentEventArg;
            if (!(e is ZalriVioIncidentEventArg))
                throw new IncidentPropertyWriterException();

            return arg.Record.Identity;
        }
    }

}
