/*
 * Provides the shared entry point for JSON web API handlers: HandleRequest logs the query, parses
 * it and hands the object to the subclass's HandleJsonQuery, while subclasses also supply
 * WebApiName. Any exception, including a parse failure, is logged and turned into a Failed
 * response holding the error message and stack trace instead of propagating.
 */
using log4net;
using System;
using CalnoRix.ZalriVio;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Instructions;


namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public abstract class WebHandlerBase : IWebHandler
    {
        /// <summary>
        /// Given to subclasses for reaching the cluster; stored as passed, null included.
        /// </summary>
        protected readonly MonitorCluster _cluster;

        protected WebHandlerBase(MonitorCluster cluster)
        {
            _cluster = cluster;
        }


        protected static readonly ILog log = LogManager.GetLogger("WebSocketActionsAPIProvider");

        public virtual JObject HandleRequest(string query)
        {
            try
            {
                log.Debug($"Request received for api {WebApiName} : {query}");
                JObject jquery = JObject.Parse(query);
                return HandleJsonQuery(jquery);
            }
            catch (Exception e)
            {
                log.Error($"Error occurs on api {WebApiName}", e);
                // errorCode is always InternalError here, written as its enum name.
                return JObject.FromObject(new
                {
                    status = "Failed",
                    errorCode = ActionsAPIErrorCode.InternalError.ToString(),
                    error = e.Message,
                    stack = e.StackTrace
                });
            }
        }
        
        protected abstract JObject HandleJsonQuery(JObject queryjson);


        public abstract string WebApiName { get; }
    }
}
