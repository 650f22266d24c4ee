/*
 * Client for a duplex net.pipe WCF service. Connect builds the proxy and a callback object, and
 * the Task methods forward calls to the service. Aborts that the service pushes back are raised as
 * ActionAborted. Connect must run first, because every other call goes through _serverInstance,
 * which is null until then.
 */
using log4net;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{
    public class ActionService : IActionService
    {
        protected static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.SBA");
        ISBARunnerServiceAsync _serverInstance;
        SBARunnerServiceCallback _callBackInstance;

        public void Connect(string url)
        {
            string uri = "net.pipe://localhost/" + url;
            log.Debug("Connecting to " + uri);
            this._callBackInstance =  new SBARunnerServiceCallback();
            this._callBackInstance.Aborted += _callBackInstance_Aborted;
            var wsBinding = SBAExecutionHost.CreatePipeBinding(url);
            // The InstanceContext around _callBackInstance is where the service's calls back into
            // this process land.
            this._serverInstance = DuplexChannelFactory<ISBARunnerServiceAsync>.CreateChannel(new InstanceContext(this._callBackInstance), wsBinding, new EndpointAddress(uri));
        }

        public void _callBackInstance_Aborted(object sender, AbortedArgs e)
        {
            // Re-raises with the original sender, which is the callback object rather than this
            // service.
            this.ActionAborted?.Invoke(sender, e);
        }

        public Task<ExecutionParams> GetActionExecutionParamsAsync(string actionId)
        {
            log.Debug("GetActionExecutionParamsAsync called for " + actionId);
            return this._serverInstance.GetActionExecutionParamsAsync(actionId);

        }
        public Task SetExecutionResultAsync(string actionId, ExecutionResult result)
        {
            log.Debug("SetExecutionResultAsync called for " + actionId);
            return this._serverInstance.SetExecutionResultAsync(actionId,result);
        }

        public event EventHandler<AbortedArgs> ActionAborted;

        public void Abort(string actionId)
        {
            log.Debug("Abort called for " + actionId);
            // Sends the abort request to the service, while ActionAborted reports aborts coming
            // the other way.
            this._serverInstance.Abort(actionId);
        }
    }
}
