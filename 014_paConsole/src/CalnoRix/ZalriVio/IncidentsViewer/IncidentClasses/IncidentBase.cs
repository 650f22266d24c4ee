using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// A row of the incidents viewer: an incident or a group of incidents, with its column values
    /// by column name.
    /// </summary>
    public class IncidentBase
    {
        public IncidentBase(IncidentPropertyCollection properties)
        {
            Properties = properties;
        }

        public IncidentPropertyCollection Properties { get; private set; }
    }
}
