using System;

namespace CalnoRix.DS
{
    /// <summary>
    /// Tracing of the directory classes to the debug log. A format that does not fit its
    /// arguments is written as it is.
    /// </summary>
    internal static class InternalTrace
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InternalTrace));

        public static void Write(string format, params object[] args)
        {
            if (log.IsDebugEnabled)
                log.Debug(Format(format, args));
        }

        public static void WriteVerbose(string format, params object[] args)
        {
            log.Logger.Log(typeof(InternalTrace), log4net.Core.Level.Verbose, Format(format, args), null);
        }

        private static string Format(string format, object[] args)
        {
            try
            {
                return args == null || args.Length == 0 ? format : string.Format(format, args);
            }
            catch (FormatException)
            {
                return format;
            }
        }
    }
}
