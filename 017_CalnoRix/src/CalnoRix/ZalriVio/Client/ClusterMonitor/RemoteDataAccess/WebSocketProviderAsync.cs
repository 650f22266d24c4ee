/*
 * Adapts the synchronous WebSocket provider base to asynchronous handlers. Subclasses supply
 * ExecuteAsync, OnRequest registers it on the channel under APIName, and the synchronous Execute
 * path refuses to run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.WebSocket;
using log4net;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public abstract class WebSocketProviderAsync : WebSocketProvider
    {
        protected WebSocketProviderAsync(IPresetResolver presetResolver, ILog logger) : base(presetResolver, logger)
        {
        }

        protected abstract Task<object> ExecuteAsync(object query, CancellationToken cancellationToken);

        protected override object Execute(object query)
        {
            throw new NotSupportedException(
                "Synchronous version of ExecuteAsync method is not supported for WebSocketProviderAsync");
        }

        protected override void OnRequest(IWebSocketChannel channel)
        {
            channel.On(APIName, (query, cancellationToken) =>
            {
                // The timestamp is taken before the task starts, so it records when a request
                // arrived, not when it completed.
                LastExecuteTime = DateTime.Now;
                return ExecuteAsync(query, cancellationToken);
            }, IgnoreThrottle);
        }
    }
}
