using System;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The action that the execution host aborted.
    /// </summary>
    public class AbortedArgs : EventArgs
    {
        public AbortedArgs(string actionId)
        {
            ActionId = actionId;
        }

        public string ActionId { get; }
    }
}
