/*
 * Forwards named events, with key/value arguments, to the stats controller under the fixed context
 * "Tree".
 */
using CalnoRix.ZalriVio.Stats;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class TreeAPILogger
    {
        private static string logContext;
        private static bool isEnabled;

        static TreeAPILogger()
        {
            TreeAPILogger.logContext = "Tree";
            TreeAPILogger.isEnabled = true;
        }

        public TreeAPILogger()
        {
        }

        public static void ReportEvent(string eventName, params Tuple<string, object>[] args)
        {
            // Reporting is skipped silently when disabled or when GetController returns null, so
            // callers need no checks of their own.
            if (TreeAPILogger.isEnabled)
            {
                IStatsController controller = StatsController.GetController();
                if (controller != null)
                {
                    controller.ReportEvent(eventName, TreeAPILogger.logContext, null, args);
                }
            }
        }
    }
}
