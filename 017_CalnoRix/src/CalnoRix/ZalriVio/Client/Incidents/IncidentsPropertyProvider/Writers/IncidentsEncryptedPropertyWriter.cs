/*
 * Formats an incident property for writing and encrypts it when the property is flagged as
 * encrypted. WriteIncdientProperty gets the raw value through the virtual
 * GetIncidentPropertyValueRaw, so subclasses can change only where the value comes from. Other
 * writers also call the static EncryptProperty directly, and it returns null for any exception.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using System;
using static CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs.ZalriVioIncidentEventArg;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentsEncryptedPropertyWriter : IncidentDefaultPropertyWriter
    {
        public IncidentsEncryptedPropertyWriter()
        {
        }

        public override object WriteIncdientProperty(IncidentWriterEventArgs e)
        {
            object objectPropertyValueRaw = GetIncidentPropertyValueRaw(e);

            if (objectPropertyValueRaw == null)
                return null;

            return EncryptProperty(e.Property.IsEncrypted, objectPropertyValueRaw);
        }

        public static object EncryptProperty(bool IsEncrypted, object incidentProperty)
        {
            try
            {
                if (!IsEncrypted)
                {
                    if (incidentProperty is Enum)
                        return (int)incidentProperty;

                    if (incidentProperty is TimeSpan)
                        return ((TimeSpan)incidentProperty).TotalSeconds;

                    return incidentProperty;
                }

                string decryptedValue = Convert.ToString(incidentProperty);

                using (IOrganizationEncryptor encrptor = ServiceDirector.GetService<IZalriVioSessionProvider>().GetOrganizationEncryptor())
                {
                    return encrptor.EncryptString(decryptedValue);
                }

            }
            catch
            {
                return null;
            }
        }
    }
}
