/*
 * Event data carrying a text message that describes a switch of incidents service.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentsServiceSwitchedEventArgs : EventArgs
    {
        public IncidentsServiceSwitchedEventArgs(string msg)
        {
            Message = msg;
        }

        public string Message { get; set; }
    }
}
