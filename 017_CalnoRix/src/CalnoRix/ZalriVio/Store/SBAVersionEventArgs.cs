/*
 * Event data that carries one script-based action version, set only in the constructor.
 */
using System;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;

namespace CalnoRix.ZalriVio.Store
{
    public class SBAVersionEventArgs : EventArgs
    {
        public SBAVersion SBAVersion { get; private set; }

        public SBAVersionEventArgs(SBAVersion version)
        {
            SBAVersion = version;
        }
    }
} 
