/*
 * Specializes an incident group so that its history bar is a ComplexHistoryBar and each instance's
 * stress type comes from its CategoryId property.
 */
using System;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    public class StressCounterIncidentGroup : IncidentGroupBase
    {
        public StressCounterIncidentGroup(IncidentPropertyCollection collection, string key) : base(collection, key)
        {

        }

        protected override HistoryBar  CreateHistoryBar()
        {
 	        return new ComplexHistoryBar();
        }
        protected override int GetStressType(IncidentInstanceBase incidentInstance)
        {
            object stressType;
            // A missing, null or DBNull CategoryId gives stress type 0; any other value goes
            // through Convert.ToInt32, so "3" gives 3.
            if (incidentInstance.Properties.TryGetValue("CategoryId", out stressType) && stressType != null && stressType != DBNull.Value)
            {
                return Convert.ToInt32(stressType);
            }
            else
            {
                return 0;
            }
        }

    }
}
