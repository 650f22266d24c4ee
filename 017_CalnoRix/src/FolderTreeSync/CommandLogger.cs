/*
 * Writes log4net entries in which every message carries the extension name, the command name and
 * extra key='value' pairs. The pairs come from context providers that are called again on each log
 * call, so they show the state at logging time. The interface levels map onto log4net one step
 * higher: Debug goes to Info, Trace to Debug and Info to Warn, while Error stays Error.
 */
using log4net;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class CommandLogger : IComponentLogger
    {
        #region --- Fields ---

        private string commandName;
        /// <summary>
        /// Each provider is invoked on every formatted message. With no providers passed, params
        /// gives an empty array.
        /// </summary>
        private Func<KeyValuePair<string, string>>[] contextProviders;
        private log4net.ILog logger;

        #endregion

        #region --- Constructors ---

        public CommandLogger(
            string loggerName,
            string commandName,
            params Func<KeyValuePair<string, string>>[] contextProviders)
        {
            this.commandName = commandName;
            this.contextProviders = contextProviders;
            this.logger = LogManager.GetLogger(loggerName);
        }

        #endregion

        #region IComponentLogger Members

        public void LogDebug(string message)
        {
            var formattedMessage = FormatMessage(message);

            this.logger.Info(formattedMessage);
        }

        public void LogTrace(string message)
        {
            var formattedMessage = FormatMessage(message);

            this.logger.Debug(formattedMessage);
        }

        public void LogInfo(string message)
        {
            var formattedMessage = FormatMessage(message);

            this.logger.Warn(formattedMessage);
        }

        public void LogError(string message)
        {
            var formattedMessage = FormatMessage(message);

            this.logger.Error(formattedMessage);
        }

        public void LogError(string message, Exception exception)
        {
            var formattedMessage = FormatMessage(message);

            this.logger.Error(formattedMessage, exception);
        }

        #endregion

        /// <summary>
        /// Example: command "Sync" with one provider returning ("org","Acme") gives
        /// "event_name=FolderTreeSync command_name=Sync message='hi' org='Acme'". With no providers
        /// a trailing space remains, because the empty pair list is still joined. Quotes inside the
        /// message or the values are not escaped.
        /// </summary>
        private string FormatMessage(string message)
        {
            var formattedMessage = $"event_name={Constants.ExtensionInfo.ExtensionName} command_name={this.commandName} message='{message}'";
            var varProps = this.contextProviders.Select(provider => provider()).Select(pair => $"{pair.Key}='{pair.Value}'");
            var dynamicProperties = string.Join(" ", varProps);

            return string.Join(" ", formattedMessage, dynamicProperties);
        }
    }
}
