using System;

namespace IncidentsViewer.EventsArgs
{
    /// <summary>
    /// Carried as the Tag of a "requested view changed" toolbar operation: the incidents view asked
    /// for and the incident type (an eIncidentType value) whose grouping tab is to be shown.
    /// </summary>
    public class ChangeIncidentViewEventArgs : EventArgs
    {
        public ChangeIncidentViewEventArgs(int viewId, int incidentTypeId)
        {
            ViewId = viewId;
            IncidentTypeId = incidentTypeId;
        }

        public int ViewId { get; private set; }

        public int IncidentTypeId { get; private set; }
    }
}
