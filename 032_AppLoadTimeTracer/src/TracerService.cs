/*
 * A WCF service instance, one per client session, forwards each contract call to the TracerHost
 * serving it. The constructor reads that host from the current OperationContext, so it depends on
 * WCF creating it during a call. Subscribe reports the session's channel to the host as connected
 * and, when that channel closes, as disconnected.
 */
using log4net;
using System;
using System.ServiceModel;
using Tracing.Support;

namespace AppLoadTimeTracer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class TracerService : ITracerService
    {
        TracerHost parentHost = null;
        public TracerService()
        {
            parentHost = OperationContext.Current.Host as TracerHost;
        }

        void ITracerService.Subscribe()
        {
            var channel = OperationContext.Current.Channel;
            parentHost.OnClientConnected(channel);
            channel.Closed += (o, e) =>
            {
                parentHost.OnClientDisconnected(channel);
            };       
        }

        void ITracerService.OnConfigUpdated(LoadTimeFullConfig fullConfig)
        {
            parentHost.OnConfigUpdated(fullConfig);
        }

        LoadTimeFullConfig ITracerService.GetCurrentConfig()
        {
            return parentHost.GetCurrentConfig();
        }

        void ITracerService.StopDriverAndService()
        {
            Console.WriteLine($"Closing by channel request");
            parentHost.Stop();
        }

        /// <summary>
        /// Empty body: receiving the call is its whole effect.
        /// </summary>
        void ITracerService.KeepAlive()
        {
        }


    }
}
