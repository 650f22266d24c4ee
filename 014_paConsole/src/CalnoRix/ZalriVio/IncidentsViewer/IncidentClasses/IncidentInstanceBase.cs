using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// One incident of the viewer, a member of a group.
    /// </summary>
    public class IncidentInstanceBase : IncidentBase
    {
        public IncidentInstanceBase(IncidentPropertyCollection properties) : base(properties)
        {
        }
    }
}
