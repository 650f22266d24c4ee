/*
 * Adds verbose-level logging to log4net's ILog through its underlying logger, skipping the call
 * when the Verbose level is disabled.
 */
using System.Runtime.CompilerServices;
using log4net;

namespace Monitoring
{
    internal static class Log4NetExtensions
    {
        public static void LogVerbose(this ILog log, object message)
        {
#pragma warning disable CS0618
            if (log.Logger.IsEnabledFor(log4net.Core.Level.Verbose)) log.Logger.Log(null, log4net.Core.Level.Verbose, message, null);
#pragma warning restore CS0618
        }
    }
}
