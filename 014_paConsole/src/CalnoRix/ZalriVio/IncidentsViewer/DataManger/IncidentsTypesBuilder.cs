/*
 * Declares a builder that inherits the static group-key helpers of IncidentsGroupBuilder and adds
 * only an empty constructor.
 */
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;
using CalnoRix.ZalriVio.Incidents;

using paConsole.UI.IncidentsViewer.DataManger;


namespace CalnoRix.ZalriVio.IncidentsViewer.DataManger
{ 
    public class IncidentsTypesBuilder : IncidentsGroupBuilder
    {
        public IncidentsTypesBuilder()
        {

        }
    }
}
