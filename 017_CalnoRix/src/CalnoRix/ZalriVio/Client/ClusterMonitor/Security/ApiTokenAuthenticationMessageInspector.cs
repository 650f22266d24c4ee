/*
 * WCF message inspectors for the monitor services. The base class decides which incoming messages
 * to inspect. When built with a sensitive contract type, it inspects only operations whose methods
 * carry SensitiveMethodAttribute; otherwise it inspects every message.
 * ApiTokenAuthenticationMessageInspector uses that check on the service side to copy an ApiToken
 * SOAP header into the current operation's incoming message properties, where later code can read
 * it. Its client-side hooks do nothing.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;

    public class ApiTokenAuthenticationMessageInspector : MonitorAuthenticationMessageInspectorBase
    {
        public ApiTokenAuthenticationMessageInspector() {}

        public ApiTokenAuthenticationMessageInspector(System.Type sensitiveServiceContract) : base(sensitiveServiceContract)
        {
        }

        public override object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (ShouldSkipInterception(request))
            {
                return instanceContext;
            }

            // The header must match both this name and this namespace. A missing header gives -1,
            // and the message passes through without a property.
            int apiTokenHeaderIndex = request.Headers.FindHeader("ApiToken", "http://schemas.calnorix.com/sessions");
            if (apiTokenHeaderIndex >= 0)
            {
                var apiToken = request.Headers.GetHeader<string>(apiTokenHeaderIndex);
                // Null or empty tokens are not stored, so readers of the property see either a
                // non-empty token or no entry.
                if (!string.IsNullOrEmpty(apiToken))
                {
                    OperationContext.Current.IncomingMessageProperties.Add("ApiToken", apiToken);
                }
            }

            // The instance context is returned as correlation state, which WCF hands to
            // BeforeSendReply.
            return instanceContext;
        }

        public override void BeforeSendReply(ref Message reply, object correlationState)
        {
            
        }

        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        public override void AfterReceiveReply(ref Message reply, object correlationState)
        {
            
        }
    }
    
    public abstract class MonitorAuthenticationMessageInspectorBase : IMonitorAuthenticationMessageInspector, IClientMessageInspector, IDispatchMessageInspector
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger("MonitorAuthInspector");

        /// <summary>
        /// True only when built with a non-null contract type; only then does
        /// ShouldSkipInterception consult _sensitiveOperations.
        /// </summary>
        protected bool _sensitiveModeOnly;
        protected HashSet<string> _sensitiveOperations;

        public MonitorAuthenticationMessageInspectorBase()
        {
            this._sensitiveOperations = new HashSet<string>();
        }

        public MonitorAuthenticationMessageInspectorBase(System.Type sensitiveServiceContract)
        {
            this._sensitiveModeOnly = sensitiveServiceContract != null;

            if (_sensitiveModeOnly)
            {
                // Collects the action names of methods marked with SensitiveMethodAttribute. Each
                // name is the OperationContract Action when set, otherwise the method name, and
                // names are compared case-insensitively.
                this._sensitiveOperations = sensitiveServiceContract.GetMethods()
                                .Where(m => m.GetCustomAttributes<SensitiveMethodAttribute>().Count() > 0)
                                .Select(m => new { m, operation = m.GetCustomAttributes<OperationContractAttribute>().FirstOrDefault() })
                                .Select(x => new { x, actionName = x.operation.Action ?? x.m.Name })
                                .Select(x => x.actionName)
                                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                this._sensitiveOperations = new HashSet<string>();
            }
        }

        public abstract object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext);
        
        public abstract void BeforeSendReply(ref Message reply, object correlationState);

        public abstract void AfterReceiveReply(ref Message reply, object correlationState);

        public abstract object BeforeSendRequest(ref Message request, IClientChannel channel);

        /// <summary>
        /// Returns true only in sensitive mode, for a message whose action name is non-empty and
        /// not in the set. Without a sensitive contract, or with an empty name, every message is
        /// intercepted.
        /// </summary>
        public bool ShouldSkipInterception(Message m)
        {
            string operationName = GetActionNameByMessage(m);
            if (_sensitiveModeOnly && !(String.IsNullOrEmpty(operationName)))
            {
                return !_sensitiveOperations.Contains(operationName);
            }
            return false;
        }

        protected string GetActionNameByMessage(Message request)
        {
            string action = request.Headers.Action;
            // Keeps the text after the last slash, so Ns/IMonitor/GetStatus gives GetStatus. An
            // action with no slash gives -1 here and is returned whole.
            int actionNameSeparatorIndex = action.LastIndexOf('/');
            return action.Substring(actionNameSeparatorIndex + 1);
        }
    }
}
