/*
 * Writes an additional property in encrypted form. The raw value comes from the base class's
 * AdditionalProperties lookup, must be a string, and the property must be marked encrypted. It is
 * encrypted with an organization encryptor taken from the session provider on each call and
 * disposed afterwards. Any failure, including an unsuitable property, yields null instead of an
 * exception.
 */
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentsEncryptedAdditionalPropertyWriter : IncidentsAdditionalPropertyWriter
    {
        public IncidentsEncryptedAdditionalPropertyWriter()
        {
        }

        public override object WriteIncdientProperty(IncidentWriterEventArgs e)
        {
            object propertyValueRaw = GetIncidentPropertyValueRaw(e);
            if (propertyValueRaw == null)
                return null;

            try
            {
                // if this method is called, we assumes that we get here only in an approve manner
                if (!e.Property.IsEncrypted || (propertyValueRaw != null && !(propertyValueRaw is string)))
                {
                    // The catch below also catches this exception, so callers see null rather than
                    // this message.
                    throw new IncidentPropertyWriterException($"Property '{e.Property.Name}' is not suitable for this property writer.");
                }

                string decryptedValue = Convert.ToString(propertyValueRaw);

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
