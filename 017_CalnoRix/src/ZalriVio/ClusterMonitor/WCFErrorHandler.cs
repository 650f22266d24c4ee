/*
 * Reports errors that WCF passes to HandleError to the stats controller under the ChannelFault and
 * net names, and leaves fault creation to WCF's default.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace ZalriVio.ClusterMonitor
{
    public class WCFErrorHandler : IErrorHandler
    {
        private readonly IStatsController _statsLog;

        public WCFErrorHandler()
        {
            _statsLog = StatsController.GetController();
        }

        public bool HandleError(Exception error)
        {
            _statsLog?.ReportError("ChannelFault", "net", null, error);
            // Returning false tells WCF that the error was not handled here.
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
        }
    }
}
