/*
 * Holds a DataTable together with the incidents info type it shows and a flag for showing the
 * parent grid view, which defaults to false.
 */
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace paConsole.UI.Incidents
{
    public class UpperGridInfo
    {
        public UpperGridInfo()
        {
        }

        public bool ShowParentGridView { get; set; } = false;
        public System.Data.DataTable table { get; set; } = null;
        public eIncidentsInfoType InfoType { get; set; }
    }

}
