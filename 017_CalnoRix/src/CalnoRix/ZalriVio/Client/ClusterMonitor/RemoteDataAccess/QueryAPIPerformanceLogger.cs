/*
 * Static helpers that forward query performance events to the StatsController, using the
 * QueryPerformance module when no module is given. ReportEvent sends only after
 * SetShouldReportEvent(true); ReportEventExplicitly and ReportError send regardless of that
 * switch.
 */
using CalnoRix.ZalriVio.Stats;
using System;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class QueryAPIPerformanceLogger
    {
        static string DEFAULT_MODULE = "QueryPerformance";
        /// <summary>
        /// Off by default, so ReportEvent sends nothing until it is enabled.
        /// </summary>
        static bool _shouldUseLogger = false;
        public static void ReportEvent(string eventName, string module = null, string message = null, params Tuple<string, object>[] args)
        {
            if (_shouldUseLogger)
                ReportEventExplicitly(eventName, module, message, args);
        }

        public static void ReportEventExplicitly(string eventName, string module = null, string message = null, params Tuple<string, object>[] args)
        {
            var controller = StatsController.GetController();
            // Nothing is reported when no controller is available.
            if (controller == null)
                return;
            controller.ReportEvent(eventName, module ?? DEFAULT_MODULE, message, args);
        }

        public static void ReportError(string eventName, string module = null, string message = null, params Tuple<string, object>[] args)
        {
            var controller = StatsController.GetController();
            if (controller == null)
                return;
            controller.ReportEvent(eventName, module ?? DEFAULT_MODULE, message, args);
        }

        public static void SetShouldReportEvent(bool shouldReport)
        {
            _shouldUseLogger = shouldReport;
        }
    }
}
