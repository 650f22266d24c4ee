/*
 * Event data carrying a single flag that tells whether incidents are now in penalty.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentsPenaltyChangedEventArgs : EventArgs
    {
        public IncidentsPenaltyChangedEventArgs(bool inPenalty)
        {
            IsInPenalty = inPenalty;
        }

        public bool IsInPenalty { get; set; }
    }
}
