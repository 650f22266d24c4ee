/*
 * Event data carrying an incidents grid filter; the constructor creates a new IncidentsGridFilter,
 * so GridFilters is never null at first.
 */
using System;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace paConsole.UI.IncidentsViewer.DataManger
{
    public class IncidentsGridFilterChangedEventArgs : EventArgs
    {
        public IncidentsGridFilterChangedEventArgs()
        {
            GridFilters = new IncidentsGridFilter();
        }

        public IncidentsGridFilter GridFilters { get; set; }
    }
}
