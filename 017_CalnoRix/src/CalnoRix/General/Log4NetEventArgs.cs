using System;

namespace CalnoRix.General
{
    /// <summary>
    /// One log4net event as the in-code appender passes it on: the level's display name, the
    /// logger name as source, the time in UTC and the rendered message.
    /// </summary>
    public class Log4NetEventArgs : EventArgs
    {
        public Log4NetEventArgs(string level, string source, DateTime time, string message)
        {
            Level = level;
            Source = source;
            Time = time;
            Message = message;
        }

        public string Level { get; private set; }
        public string Source { get; private set; }
        public DateTime Time { get; private set; }
        public string Message { get; private set; }
    }
}
