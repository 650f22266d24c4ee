/*
 * Wraps a log4net logger so that every message is written as key=value text: the event name, the
 * operation name, the quoted message, and then one pair from each context handler. P logs at Info,
 * Z at Debug, L at Warn and U at Error, and one U overload attaches an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync;

namespace A
{
    internal class MFY : OFY
    {
        public MFY(string loggerName, string operationName, params Func<KeyValuePair<string, string>>[] additionalLogContextHandlers)
        {
            _operationName = operationName;
            // The handlers are stored rather than called, so their values are read fresh on each
            // log call.
            _additionalLogContextHandlers = additionalLogContextHandlers;
            _log = log4net.LogManager.GetLogger(loggerName);
        }

        public void P(string message)
        {
            string log = GetLogMessageString(message);
            _log.Info(log);
        }

        public void Z(string message)
        {
            string log = GetLogMessageString(message);
            _log.Debug(log);
        }

        public void L(string message)
        {
            string log = GetLogMessageString(message);
            _log.Warn(log);
        }

        public void U(string message)
        {
            string log = GetLogMessageString(message);
            _log.Error(log);
        }

        public void U(string message, Exception exception)
        {
            string log = GetLogMessageString(message);
            _log.Error(log, exception);
        }

        private string GetLogMessageString(string baseMessage)
        {
            // For example, operation "Sync", message "hi" and one handler returning ("ext","A")
            // give "event_name=<constant> command_name=Sync message='hi' ext='A'". Quotes inside
            // the values are written unchanged.
            string header = $"event_name={Constants.PFY.G} command_name={_operationName} message='{baseMessage}'";
            IEnumerable<string> source = _additionalLogContextHandlers.Select(c => c()).Select(c => $"{c.Key}='{c.Value}'");
            string additionalContext = string.Join(" ", source);
            return string.Join(" ", header, additionalContext);
        }

        private string _operationName;
        private Func<KeyValuePair<string, string>>[] _additionalLogContextHandlers;
        private readonly log4net.ILog _log;
    }
}
