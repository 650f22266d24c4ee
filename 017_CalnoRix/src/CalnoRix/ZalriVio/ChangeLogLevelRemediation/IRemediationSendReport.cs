using System.Collections.Generic;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// Reports a step of a remediation request (an event, or an error) for the node named in
    /// extraParams.
    /// </summary>
    public interface IRemediationSendReport
    {
        void SendReport(string requestId, string eventName, string msg, string error, Dictionary<string, string> extraParams);
    }
}
