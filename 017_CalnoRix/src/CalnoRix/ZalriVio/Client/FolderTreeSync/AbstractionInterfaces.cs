/*
 * Runs sync commands directly and writes log lines that carry a fixed prefix plus key/value
 * properties supplied by the caller. JustRunCommands is the plain SmartRunner: Run returns the
 * command's own result, with no retry or wrapping around it. Logger prefixes every message with
 * the extension event name and a method name. It then appends extra properties, each evaluated at
 * the moment a line is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class JustRunCommands : SmartRunner
    {
        public JustRunCommands()
        {
        }

        public T Run<T>(SmartCommand<T> command)
        {
            return command.GetResult();
        }
    }


    internal class Logger : Interfaces.ILogger
    {
        private string _methodName;
        /// <summary>
        /// These are delegates, not values, so each property is read fresh on every log call; a
        /// property whose source changes after construction logs its current value.
        /// </summary>
        private Func<KeyValuePair<string, string>>[] _extraProperties;
        private ILog _log;

        public Logger(string className, string methodName, params Func<KeyValuePair<string,string>>[] extraProperties)
        {
            _methodName = methodName;
            _extraProperties = extraProperties;
            _log = LogManager.GetLogger(className);
        }

        public void Info(string message)
        {
            string fullMessage = GetFullMessage(message);
            _log.Info(fullMessage);
        }

        public void Debug(string message)
        {
            string fullMessage = GetFullMessage(message);
            _log.Debug(fullMessage);
        }

        public void Warn(string message)
        {
            string fullMessage = GetFullMessage(message);
            _log.Warn(fullMessage);
        }

        public void Error(string message)
        {
            string fullMessage = GetFullMessage(message);
            _log.Error(fullMessage);
        }

        public void Error(string message, Exception ex)
        {
            string fullMessage = GetFullMessage(message);
            _log.Error(fullMessage, ex);
        }

        private string GetFullMessage(string mainMessage)
        {
            // For message "done" and one extra pair ("tag","x"), the result is
            // "event_name=<extension> command_name=<method> message='done' tag='x'". With no extra
            // pairs, the line ends in a single trailing space, because the empty property string
            // is still joined.
            string mandatoryPart = $"event_name={ExtensionInfo.ExtensionName} command_name={_methodName} message='{mainMessage}'";
            IEnumerable<string> keyValuePairs = _extraProperties.Select(lambda => lambda()).Select(logProperty => $"{logProperty.Key}='{logProperty.Value}'");
            string logProperties = string.Join(" ", keyValuePairs);

            return string.Join(" ", new[] { mandatoryPart, logProperties });
        }
    }
}
