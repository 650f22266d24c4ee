/*
 * Pairs a PowerShell script with a callback that receives each output object and a shared data
 * object, plus a display name and a settable disable flag.
 */
using System.Management.Automation;

namespace XenDesktopAccessor
{
    public class BrokerHealthActions
    {
        public BrokerHealthActions(string command, System.Action<PSObject, object> action, string name)
        {
            Command = command;
            Action = action;
            Name = name;
        }
        public string Command { get; private set; }
        public string Name { get; private set; }
        public System.Action<PSObject, object> Action { get; private set; }
        public bool Regdisabled { get; set; }
    }
}
