using System;
using System.Linq;
using ClusterGateway;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Query log over a log4net logger. Named events are written as "event=name key=value ...";
    /// with verbose events on they are written at Info level, otherwise only at Debug level.
    /// </summary>
    public class QueryLogger : ILogger, IQueryLogger
    {
        private readonly ILog _log;
        private readonly bool _verboseEvents;

        public QueryLogger(ILog log, bool verboseEvents)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _verboseEvents = verboseEvents;
        }

        /// <summary>
        /// Writes to the same log4net logger as the given one, with its own verbose setting.
        /// </summary>
        public QueryLogger(QueryLogger logger, bool verboseEvents)
            : this(logger?._log, verboseEvents)
        {
        }

        public bool IsDebugEnabled => _log.IsDebugEnabled;

        public void Debug(string message) => _log.Debug(message);

        public void Info(string message) => _log.Info(message);

        public void Warn(string message, Exception exception = null) => _log.Warn(message, exception);

        public void Error(string message, Exception exception = null) => _log.Error(message, exception);

        public void VerboseEvent(string eventName, params Tuple<string, object>[] args)
        {
            if (_verboseEvents)
                _log.Info(FormatEvent(eventName, args));
            else if (_log.IsDebugEnabled)
                _log.Debug(FormatEvent(eventName, args));
        }

        public void ErrorEvent(string eventName, params Tuple<string, object>[] args)
        {
            _log.Error(FormatEvent(eventName, args));
        }

        public void LogError(string message, Exception exception) => _log.Error(message, exception);

        private static string FormatEvent(string eventName, Tuple<string, object>[] args)
        {
            var pairs = (args ?? new Tuple<string, object>[0]).Where(a => a != null).Select(a => a.Item1 + "=" + a.Item2);
            return string.Join(" ", new[] { "event=" + eventName }.Concat(pairs));
        }
    }
}
