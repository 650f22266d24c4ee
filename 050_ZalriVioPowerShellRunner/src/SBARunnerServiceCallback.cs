/*
 * Callback object that the service invokes over the duplex channel. Only Abort does work, turning
 * the call into an Aborted event, while the other two methods throw NotImplementedException.
 */
using System;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Runner
{
    public class SBARunnerServiceCallback : ISBARunnerService 
    {
        public event EventHandler<AbortedArgs> Aborted;

        public ExecutionParams GetActionExecutionParams(string actionId)
        {
            throw new NotImplementedException();
        }

        public void SetExecutionResult(string actionId, ExecutionResult result)
        {
            throw new NotImplementedException();
        }

        public void Abort(string actionId)
        {
            Aborted?.Invoke(this, new AbortedArgs(actionId));
           
        }
    }
}
