/*
 * Reads an incident property's value from the incident's AdditionalProperties by the property's
 * name and normalises it for writing: a null value or missing key gives null, enums become their
 * integer value, TimeSpans become whole seconds, and anything else passes through unchanged.
 */
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Incidents.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentsAdditionalPropertyWriter : IIncidentPropertyWriter
    {
        public IncidentsAdditionalPropertyWriter()
        {

        }

        public virtual object WriteIncdientProperty(IncidentWriterEventArgs e)
        {
            object propertyValueRaw = GetIncidentPropertyValueRaw(e);
            if (propertyValueRaw == null)
                return null;

            if (propertyValueRaw is Enum)
                return Convert.ToInt32(propertyValueRaw);

            // The cast to long drops the fraction, so 90.7 seconds is written as 90.
            if (propertyValueRaw is TimeSpan)
                return (long)((TimeSpan)propertyValueRaw).TotalSeconds;

            return propertyValueRaw;
        }

        public object GetIncidentPropertyValueRaw(IncidentWriterEventArgs e)
        {
            ZalriVioIncidentEventArg arg = e as ZalriVioIncidentEventArg;
            if (!(e is ZalriVioIncidentEventArg))
                throw new IncidentPropertyWriterException();

            // A missing key is not an error; it writes as null.
            if (!arg.Incident.AdditionalProperties.TryGetValue(e.Property.Name, out object propertyValueRaw))
                return null;
            return propertyValueRaw;
        }
    }

}
