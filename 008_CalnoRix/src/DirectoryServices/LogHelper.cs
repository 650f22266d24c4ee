/*
 * Holds four named log4net loggers for directory services and formats messages for two of them,
 * the object and performance categories, writing at Verbose level.
 */
using System;

namespace CalnoRix.DirectoryServices
{
    class LogHelper
    {
        public static readonly log4net.ILog ObjectGettedLogger = log4net.LogManager.GetLogger("CalnoRix.DirectoryServices.Object");
        public static readonly log4net.ILog CachesLogger = log4net.LogManager.GetLogger("CalnoRix.DirectoryServices.Cache");
        public static readonly log4net.ILog EnvironmentLogger = log4net.LogManager.GetLogger("CalnoRix.DirectoryServices.Environment");
        public static readonly log4net.ILog PerformanceLogger = log4net.LogManager.GetLogger("Performance.DirectoryServices");

        /// <summary>
        /// If format and args don't match, string.Format throws and the raw format string is logged
        /// instead; for example, format "{1}" with one argument logs "{1}" literally.
        /// </summary>
        public static void WriteObjectGettedLog(string format, params object[] args)
        {
            string strTmp;
            try
            {
                strTmp = string.Format(format, args);
            }
            catch (Exception)
            {
                strTmp = format;
            }
            // Goes through the underlying ILogger because ILog has no Verbose method.
            ObjectGettedLogger.Logger.Log(null, log4net.Core.Level.Verbose, strTmp, null);
        }

        /// <summary>
        /// Same formatting fallback as WriteObjectGettedLog, sent to the performance logger.
        /// </summary>
        public static void WritePerformanceLog(string format, params object[] args)
        {
            string strTmp;
            try
            {
                strTmp = string.Format(format, args);
            }
            catch (Exception)
            {
                strTmp = format;
            }
            PerformanceLogger.Logger.Log(null, log4net.Core.Level.Verbose, strTmp, null);
        }
    }
}
