/*
 * Exposes three named log4net performance loggers and a helper that writes formatted verbose
 * messages to the DBAdapter logger.
 */
using System;
using log4net;
using log4net.Core;

namespace CalnoRix.ZalriVio.Client.Logging
{
    public class PerformanceLogs
    {
        public static readonly ILog ActivityQueue = LogManager.GetLogger( "Performance.ActivityQueue" );

        public static readonly ILog DBAdapter = LogManager.GetLogger( "Performance.DBAdapter" );

        public static readonly ILog InformationEvents = LogManager.GetLogger( "Performance.InformationEvents" );

        /// <summary>
        /// Lets callers check this before gathering the arguments for VerboseDBActions.
        /// </summary>
        public static bool DBAdapterVerboseEnabled
        {
            get
            {
                return DBAdapter.Logger.IsEnabledFor( Level.Verbose );
            }
        }

        public static void VerboseDBActions( string format, params object[] args )
        {
            string text;
            
            // If the format string and its arguments do not match, the exception is caught and the
            // raw format text is logged instead, so a formatting error does not reach the caller.
            try
            {
                text = String.Format( format, args );
            }
            catch (Exception)
            {
                text = format;
            }

            PerformanceLogs.DBAdapter.Logger.Log( null, Level.Verbose, text, null );
        }
    }
}
