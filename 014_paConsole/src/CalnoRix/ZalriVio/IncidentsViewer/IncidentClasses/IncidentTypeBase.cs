/*
 * Defines an incident group for one incident type, keyed by the enum's integer value as text and
 * holding the type and a display object in its properties.
 */
using CalnoRix.ZalriVio.Incidents;

using paConsole.UI.IncidentsViewer.DataManger;


namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    public class IncidentTypeBase : IncidentGroupBase
    {
        public IncidentTypeBase(eIncidentType type) :
            base(IncidentPropertyCollection.CreateT0Properties(), ((int)type).ToString())
        {
            this.Properties["IncidentType"] = type;
            this.Properties["DisplayNameIncidentType"] = new IncidentTypeObj(type);
        }
    }
}
