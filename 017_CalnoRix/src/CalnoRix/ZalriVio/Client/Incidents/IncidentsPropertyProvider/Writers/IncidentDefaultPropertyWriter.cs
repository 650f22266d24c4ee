using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Incidents.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    /// <summary>
    /// Writes an incident property from the incident's record: the record property of the same
    /// name.
    /// </summary>
    public class IncidentDefaultPropertyWriter : IIncidentPropertyWriter
    {
        public IncidentDefaultPropertyWriter()
        {
        }

        /// <summary>
        /// Missing values give null. Enums become Int32, and TimeSpans become whole seconds.
        /// </summary>
        public virtual object WriteIncdientProperty(IncidentWriterEventArgs e)
        {
            object propertyValueRaw = GetIncidentPropertyValueRaw(e);
            if (propertyValueRaw is Enum)
                return Convert.ToInt32(propertyValueRaw);
            if (propertyValueRaw is TimeSpan)
                return (long)((TimeSpan)propertyValueRaw).TotalSeconds;
            return propertyValueRaw;
        }

        /// <summary>
        /// The lookup is by exact property name in the record's properties. Any other event-args
        /// type throws.
        /// </summary>
        public virtual object GetIncidentPropertyValueRaw(IncidentWriterEventArgs e)
        {
            ZalriVioIncidentEventArg arg = e as ZalriVioIncidentEventArg;
            if (arg == null)
                throw new IncidentPropertyWriterException();

            RecordProperty property;
            if (arg.Record == null || !arg.Record.Properties.TryGetValue(e.Property.Name, out property) || property == null)
                return null;
            return property.Value;
        }
    }
}
