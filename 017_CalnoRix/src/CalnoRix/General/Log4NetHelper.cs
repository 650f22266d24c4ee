using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace CalnoRix.General
{
    /// <summary>
    /// log4net at the Verbose level, below Debug, the logger of a calling type, and an appender
    /// in code that hands every event to the listeners added (the console's trace monitor).
    /// </summary>
    public static class Log4NetHelper
    {
        private static readonly InCodeAppender s_Appender = new InCodeAppender();
        private static bool s_AppenderEnabled;

        public static void Verbose(this ILog log, object message)
        {
            log.Logger.Log(typeof(Log4NetHelper), Level.Verbose, message, null);
        }

        public static void VerboseFormat(this ILog log, string format, params object[] args)
        {
            if (log.Logger.IsEnabledFor(Level.Verbose))
                log.Logger.Log(typeof(Log4NetHelper), Level.Verbose, string.Format(format, args), null);
        }

        /// <summary>
        /// The logger named after the type whose method is skipFrames frames up the stack, counted
        /// from this method's own helper (1 is this method, 2 its caller). Without such a frame the
        /// logger is that of this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetTypeLogger(int skipFrames)
        {
            return LogManager.GetLogger(GetCallingType(skipFrames) ?? typeof(Log4NetHelper));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Type GetCallingType(int skipFrames)
        {
            var method = new StackFrame(skipFrames, false).GetMethod();
            return method?.DeclaringType;
        }

        /// <summary>
        /// Adds the in-code appender to the root logger, once.
        /// </summary>
        public static void EnableInCodeAppender()
        {
            lock (s_Appender)
            {
                if (s_AppenderEnabled)
                    return;
                var hierarchy = (Hierarchy)LogManager.GetRepository();
                s_Appender.ActivateOptions();
                hierarchy.Root.AddAppender(s_Appender);
                hierarchy.Configured = true;
                s_AppenderEnabled = true;
            }
        }

        /// <summary>
        /// The listener gets every event that the in-code appender passes, from the thread that
        /// logged it.
        /// </summary>
        public static void AddListener(ILog4NetListener listener)
        {
            s_Appender.AddListener(listener);
        }

        /// <summary>
        /// Sets the lowest level that the in-code appender passes to its listeners.
        /// </summary>
        public static void SetLevelThreshold(SourceLevels level)
        {
            switch (level)
            {
                case SourceLevels.Off:
                    s_Appender.Threshold = Level.Off;
                    break;
                case SourceLevels.Critical:
                    s_Appender.Threshold = Level.Fatal;
                    break;
                case SourceLevels.Error:
                    s_Appender.Threshold = Level.Error;
                    break;
                case SourceLevels.Warning:
                    s_Appender.Threshold = Level.Warn;
                    break;
                case SourceLevels.Information:
                    s_Appender.Threshold = Level.Info;
                    break;
                default:
                    s_Appender.Threshold = Level.All;
                    break;
            }
        }

        /// <summary>
        /// The trace level of a log4net level's display name (FATAL is Critical, WARN Warning,
        /// INFO Information, DEBUG and below Verbose); a name log4net does not know is Verbose.
        /// </summary>
        public static SourceLevels LevelDisplayNameToSourceLevels(string levelDisplayName)
        {
            Level level = LogManager.GetRepository().LevelMap[levelDisplayName ?? string.Empty];
            if (level == null)
                return SourceLevels.Verbose;
            if (level >= Level.Fatal)
                return SourceLevels.Critical;
            if (level >= Level.Error)
                return SourceLevels.Error;
            if (level >= Level.Warn)
                return SourceLevels.Warning;
            if (level >= Level.Info)
                return SourceLevels.Information;
            return SourceLevels.Verbose;
        }

        private class InCodeAppender : AppenderSkeleton
        {
            private readonly List<ILog4NetListener> _listeners = new List<ILog4NetListener>();

            public void AddListener(ILog4NetListener listener)
            {
                lock (_listeners)
                    _listeners.Add(listener);
            }

            protected override void Append(LoggingEvent loggingEvent)
            {
                ILog4NetListener[] listeners;
                lock (_listeners)
                    listeners = _listeners.ToArray();
                if (listeners.Length == 0)
                    return;

                var e = new Log4NetEventArgs(loggingEvent.Level.DisplayName, loggingEvent.LoggerName, loggingEvent.TimeStampUtc, loggingEvent.RenderedMessage);
                foreach (var listener in listeners)
                    listener.Log(e);
            }
        }
    }
}
