/*
 * Routes log messages to two sinks: QueryAPIPerformanceLogger, tagged with the module name and an
 * added "Level" entry, and an optional log4net logger. Errors use ReportError, while info and
 * warnings use ReportEvent. Debug messages go only to log4net.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Linq;
using System.Management;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class CommonLogManager
    {
        #region members

        string mClassName;
        ILog mLogger;
        /// <summary>
        /// Shared by all instances and filled lazily by GetStatsProvider.
        /// </summary>
        static IStatsController mStatsProvider;

        #endregion members

        public CommonLogManager(ILog logger, string moduleName)
        {
            mLogger = logger;
            try
            {
                // With no module name given, the name of the first module in the assembly that
                // holds ViewRoleActivationHandler is used. Any exception leaves the name empty.
                mClassName = moduleName ?? typeof(ViewRoleActivationHandler).Assembly.GetModules()[0].Name;
            }
            catch
            {
                mClassName = string.Empty;
            }
        }

        public void LogError(string eventName, string msg, System.Collections.Generic.List<Tuple<string, object>> additionalArgs = null)
        {
            // A list passed by the caller is changed in place, so reusing one list across calls
            // piles up "Level" entries.
            additionalArgs = additionalArgs ?? new System.Collections.Generic.List<Tuple<string, object>>();
            additionalArgs.Add(new Tuple<string, object>("Level", "Error"));
            QueryAPIPerformanceLogger.ReportError(eventName, mClassName, msg, additionalArgs.ToArray());

            if (mLogger != null)
                mLogger.Error(msg);
        }

        public void LogInfo(string eventName, string msg, System.Collections.Generic.List<Tuple<string, object>> additionalArgs = null)
        {
            additionalArgs = additionalArgs ?? new System.Collections.Generic.List<Tuple<string, object>>();
            additionalArgs.Add(new Tuple<string, object>("Level", "Info"));
            QueryAPIPerformanceLogger.ReportEvent(eventName, mClassName, msg, additionalArgs.ToArray());
            if (mLogger != null)
                mLogger.Info(msg);
        }

        /// <summary>
        /// The event name and the extra arguments are ignored here.
        /// </summary>
        public void LogDebug(string eventName, string msg, System.Collections.Generic.List<Tuple<string, object>> additionalArgs = null)
        {
            if (mLogger != null)
                mLogger.Debug(msg);
        }

        public void LogWarn(string eventName, string msg, System.Collections.Generic.List<Tuple<string, object>> additionalArgs = null)
        {
            additionalArgs = additionalArgs ?? new System.Collections.Generic.List<Tuple<string, object>>();
            additionalArgs.Add(new Tuple<string, object>("Level", "Warn"));
            QueryAPIPerformanceLogger.ReportEvent(eventName, mClassName, msg, additionalArgs.ToArray());
            if (mLogger != null)
                mLogger.Warn(msg);
        }

        private static IStatsController GetStatsProvider()
        {

            // After the first call, every later call returns the same cached controller.
            if (mStatsProvider != null)
                return mStatsProvider;

            mStatsProvider = StatsController.GetController();
            return mStatsProvider;
        }
    }
}
