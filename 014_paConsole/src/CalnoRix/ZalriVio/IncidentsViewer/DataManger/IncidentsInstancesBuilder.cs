/*
 * Declares an incident builder that adds nothing to IncidentsBuilderBase except an empty public
 * constructor.
 */
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;

namespace CalnoRix.ZalriVio.IncidentsViewer.DataManger
{
    public class IncidentsInstancesBuilder : IncidentsBuilderBase
    {
        public IncidentsInstancesBuilder()
        {

        }
    }
}
