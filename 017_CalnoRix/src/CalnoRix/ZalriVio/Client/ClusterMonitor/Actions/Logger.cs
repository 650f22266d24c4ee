/*
 * Holds the settings of one named log: its level, its size limit, its rollback value and its
 * duration in minutes. CreateLogger parses a comma-separated entry into these values. The main
 * constructor normalizes the level and the size. IsRemoving reports whether the level switches the
 * log off.
 */
using System;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class Logger
    {
        public Logger(string name, string logLevel, string rollbackSize, string logSize, int logDuration)
        {
            // Keeps only the digits and appends "MB", so "20 mb" becomes "20MB". A value with no
            // digits becomes just "MB". A null value throws.
            var onlyDigitsLogSize = Regex.Replace(logSize, @"\D", "") + "MB";
            Name = name;
            // The level is upper-cased here so that IsRemoving can compare it against the exact
            // upper-case words.
            LoggerLevel = logLevel.ToUpper();
            RollbackSize = rollbackSize;
            LogSize = onlyDigitsLogSize;
            LogDuration = logDuration;
        }

        /// <summary>
        /// Copies the values that were already normalized, without parsing them again.
        /// </summary>
        public Logger(Logger other)
        {
            Name = other.Name;
            LoggerLevel = other.LoggerLevel;
            RollbackSize = other.RollbackSize;
            LogSize = other.LogSize;
            LogDuration = other.LogDuration;
        }

        public static Logger CreateLogger(string loggerEntry, int duration)
        {
            string loggerName = null;
            string logLevel = null;
            string rollBackSize = null;
            string logSize = null;

            // The entry needs at least four fields, or the indexing throws. Fields are not
            // trimmed, and any extra fields are ignored. For example, "Core,debug,5,10MB" gives
            // Name "Core", level "DEBUG", rollback "5" and size "10MB".
            string[] properties = loggerEntry.Split(',');
            loggerName = properties[0];
            logLevel = properties[1];
            rollBackSize = properties[2];
            logSize = properties[3];

            return new Logger(loggerName, logLevel, rollBackSize, logSize, duration);
        }
        public string Name { get; set; }
        public string LoggerLevel { get; set; }
        public string RollbackSize { get; private set; }
        public string LogSize { get; private set; }

        public int LogDuration { get; private set; }


        public bool IsRemoving
        {
            get
            {
                // The comparison is case-sensitive. It only matches reliably because the
                // constructor upper-cases the level, and the public setter can assign a value that
                // was not upper-cased.
                return LoggerLevel == "OFF" || LoggerLevel == "STOP";
            }
        }

        public override string ToString()
        {
            return string.Format("Name={0} LogLevel={1} RollbackSize={2} LogSize={3}  LogDuration={4} minutes", Name, LoggerLevel, RollbackSize, LogSize, LogDuration);
        }
    }
}
