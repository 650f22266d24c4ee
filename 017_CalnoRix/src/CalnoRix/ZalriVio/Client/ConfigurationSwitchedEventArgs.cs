/*
 * Event data that carries one settable message string to subscribers.
 */
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ConfigurationSwitchedEventArgs : EventArgs
    {
        public ConfigurationSwitchedEventArgs(string msg)
        {
            Message = msg;
        }

        public string Message { get; set; }
    }
}
