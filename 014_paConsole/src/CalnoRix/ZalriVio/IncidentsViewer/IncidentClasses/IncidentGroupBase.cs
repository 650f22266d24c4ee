using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// A group of incidents under one key; its history bar counts its members by day.
    /// </summary>
    public class IncidentGroupBase : IncidentBase
    {
        public IncidentGroupBase(IncidentPropertyCollection properties, string key) : base(properties)
        {
            Key = key;
            Members = new List<IncidentInstanceBase>();
            HistoryBar = CreateHistoryBar();
            if (Properties.ContainsKey("History"))
                Properties["History"] = HistoryBar;
        }

        public string Key { get; private set; }

        public List<IncidentInstanceBase> Members { get; private set; }

        public HistoryBar HistoryBar { get; private set; }

        /// <summary>
        /// Adds the incident and counts it in the history bar at its TimeStamp (an incident
        /// without one is not counted), under its stress type.
        /// </summary>
        public void AddMember(IncidentInstanceBase incident)
        {
            Members.Add(incident);
            object time;
            if (incident.Properties.TryGetValue("TimeStamp", out time) && time is DateTime)
                HistoryBar.AddIncident((DateTime)time, GetStressType(incident));
        }

        protected virtual HistoryBar CreateHistoryBar()
        {
            return new HistoryBar();
        }

        /// <summary>
        /// Plain groups have no stress types: every incident counts as type 0.
        /// </summary>
        protected virtual int GetStressType(IncidentInstanceBase incidentInstance)
        {
            return 0;
        }
    }
}
