/*
 * Formats activity errors, events and statistics as key=value text and writes them through the
 * log4net logger named Monitor.Stats. InitManager copies organisation, host, local node and
 * coordinator node into the manager's own Log4NetParams, and UpdateParams later replaces only the
 * coordinator node. Every report method starts its line with a prefix built from those four
 * values, so InitManager should run before any report for the prefix to be filled in. Errors are
 * written at Error level, and events and enabled stats at Info level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Stats;
using SplunkReporter;

namespace CalnoRix.ZalriVio.Client.ActivityMonitor
{
    public class Log4NetManager : IManagerReporter
    {
        /// <summary>
        /// init manager
        /// </summary>
        /// <param name="dataForInit">data for initialize</param>
        public void InitManager(IParameter dataForInit)
        {
            // dataForInit must be a Log4NetParams: the as-cast yields null for any other type or a
            // null input, and the next line then throws NullReferenceException. The values are
            // copied, so later changes to the caller's object do not reach this manager.
            Log4NetParams param = dataForInit as Log4NetParams;
            this._log4NetParams.OrgId = param.OrgId;
            this._log4NetParams.LocalNode = param.LocalNode;
            this._log4NetParams.hostName = param.hostName;
            this._log4NetParams.CoordinatorNode = param.CoordinatorNode;
        }

        /// <summary>
        /// Builds the shared prefix. For example, OrgId 7, hostName h1, LocalNode n1 and
        /// CoordinatorNode n2 give org=7,hostName=h1,node=n1,master=n2, and a null field leaves its
        /// value empty.
        /// </summary>
        private string GetPrexString()
        {
            return "org=" + this._log4NetParams.OrgId
                + ",hostName=" + this._log4NetParams.hostName
                + ",node=" + this._log4NetParams.LocalNode
                + ",master=" + this._log4NetParams.CoordinatorNode;
        }

        /// <summary>
        /// Static, so every Log4NetManager instance writes to the same Monitor.Stats logger, while
        /// each instance keeps its own prefix values.
        /// </summary>
        private static ILog _ActivityStatsLogger = LogManager.GetLogger("Monitor.Stats");
        private Log4NetParams _log4NetParams = new Log4NetParams();

        /// <summary>
        /// Always builds and writes the message, with no level check. Module, message, exception
        /// and the args array are each added only when non-null. The inner exception goes through
        /// its ToString, so its type, message and stack all appear.
        /// </summary>
        public void ReportError(string eventName, string module = null, string message = null, Exception exp = null, params Tuple<string, object>[] args)
        {
            StringBuilder sb = new StringBuilder(this.GetPrexString() + ",eventName=\"" + eventName + "\"");

            if (module != null)
            {
                sb.Append(" module=\"" + module + "\"");
            }

            if (message != null)
            {
                sb.Append(" message=\"" + message + "\"");
            }

            if (exp != null)
            {
                sb.Append("exception=\"" + exp.GetType().Name + "\" exceptionMessage=\"" + exp.Message + "\" exceptionDetails=\"" + exp.StackTrace + "\" ");
                if (exp.InnerException != null)
                {
                    sb.Append(String.Format("innerException=\"{0}\" ", exp.InnerException));
                }
            }

            if (args != null)
            {
                foreach (var arg in args)
                {
                    sb.Append(String.Format(" {0} =\"{1}\"", arg.Item1, arg.Item2));
                }
            }

            _ActivityStatsLogger.Error(sb.ToString());
        }

        public void ReportEvent(string eventName, string module = null, string message = null, params Tuple<string, object>[] args)
        {
            // Returns before any string building when Info is off, since the text would be
            // discarded anyway.
            if (!_ActivityStatsLogger.IsInfoEnabled)
            {
                return;
            }

            StringBuilder sb = new StringBuilder(this.GetPrexString() + ",eventName=\"" + eventName + "\"");

            if (module != null)
            {
                sb.Append(" module=\"" + module + "\"");
            }

            if (message != null)
            {
                sb.Append(" message=\"" + message + "\"");
            }

            if (args != null)
            {
                foreach (var arg in args)
                {
                    sb.Append(String.Format(" {0} =\"{1}\"", arg.Item1, arg.Item2));
                }
            }

            _ActivityStatsLogger.Info(sb.ToString());
        }

        public void ReportStats(IEnumerable<IGrouping<LogLevel, IStatModel>> byLevel, StatsUpdateType updateType)
        {
            string prefx = this.GetPrexString();
            // Any value other than Full is written as Delta.
            string updateTypeAsString = updateType == StatsUpdateType.Full ? "Full" : "Delta";
            foreach (var group in byLevel)
            {
                LogLevel logLevel = group.Key;
                bool shouldLog = false;
                // Only Info and Debug groups can be logged; any other level leaves shouldLog
                // false, and the whole group is skipped.
                switch (logLevel)
                {
                    case LogLevel.Info :
                        if (_ActivityStatsLogger.Logger.IsEnabledFor(log4net.Core.Level.Info))
                        {
                            shouldLog = true;
                        }

                        break;

                    case LogLevel.Debug :
                        if (_ActivityStatsLogger.Logger.IsEnabledFor(log4net.Core.Level.Debug))
                        {
                            shouldLog = true;
                        }
                     
                        break;
                }

                if (shouldLog == false)
                {
                    continue;
                }

                foreach (var model in group)
                {
                    // Disabled models are skipped. Each enabled model gets its own line made of
                    // the prefix, the updateType and its GetStatString text.
                    if (model.Enable)
                    {
                        _ActivityStatsLogger.Info(prefx + ",updateType=" + updateTypeAsString + "," + model.GetStatString());
                    }
                }
            }
        }

        #region Implementation of IManagerReporter

        public void UpdateParams(IParameter data)
        {
            // Only the coordinator node is refreshed. If data is null or not a Log4NetParams, the
            // null-conditional sets it to null rather than keeping the old value.
            _log4NetParams.CoordinatorNode = (data as Log4NetParams)?.CoordinatorNode;
        }

        /// <summary>
        /// Flush
        /// </summary>
        public void Flush()
        {
            
        }

        #endregion
    }

    /// <summary>
    /// Parameters to be passed for comunication with this plugin
    /// </summary>
    public class Log4NetParams : IParameter
    {
        private string hostname;
        private string localNode;
        private string coordinatorNode;
        private string orgId;

        public string hostName
        {
            get { return hostname; }
            set { this.hostname = value; }
        }

        public string LocalNode
        {
            get
            {
                return this.localNode;
            }
            set
            {
                this.localNode = value;
            }
        }
        public string CoordinatorNode
        {
            get
            {
                return this.coordinatorNode;
            }
            set
            {
                this.coordinatorNode = value;
            }
        }

        public string OrgId
        {
            get { return this.orgId; }
            set { this.orgId = value; }
        }
    }
}
