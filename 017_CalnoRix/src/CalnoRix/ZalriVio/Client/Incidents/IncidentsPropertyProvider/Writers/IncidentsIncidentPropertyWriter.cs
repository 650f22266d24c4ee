/*
 * Adds nothing to IncidentDefaultPropertyWriter; every call uses its inherited behavior.
 */
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    public class IncidentsIncidentPropertyWriter : IncidentDefaultPropertyWriter
    {
        public IncidentsIncidentPropertyWriter()
        {
        }
    }
}
