using log4net;
using log4net.Core;

namespace CalnoRix.General
{
    /// <summary>
    /// log4net at the Verbose level, below Debug.
    /// </summary>
    public static class Log4NetHelper
    {
        public static void Verbose(this ILog log, object message)
        {
            log.Logger.Log(typeof(Log4NetHelper), Level.Verbose, message, null);
        }

        public static void VerboseFormat(this ILog log, string format, params object[] args)
        {
            if (log.Logger.IsEnabledFor(Level.Verbose))
                log.Logger.Log(typeof(Log4NetHelper), Level.Verbose, string.Format(format, args), null);
        }
    }
}
