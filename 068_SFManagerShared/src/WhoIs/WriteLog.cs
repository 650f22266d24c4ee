using System;
using System.Diagnostics;
using CalnoRix.General;

namespace SFManager.Shared.WhoIs
{
    /// <summary>
    /// This class is responseible for collecting all 
    /// System Error Info and write logs to Windows Event Log
    /// </summary>
    public class WriteLog
    {
        /// <summary>
        /// This const sets the default Event Log Name
        /// </summary>
        private const string CONST_EventLogName = "ZalriVio_UserManagment";
        
        /// <summary>
        /// This function is only responsible for holding the writing to the event log string function
        /// If log name is NULL or empty, default to CONST_EventLogName
        /// </summary>
        /// <param name="errMsg">Event description</param>
        /// <param name="eSFEvent">SFEvent Type</param>
        /// <param name="errType">EventLogEntry Type</param>
        public static void WriteEventLogEntry(string errMsg, SFEvent eSFEvent, string logName, EventLogEntryType errType)
        {
            // Logging failures are caught here, so reporting an error never throws into the
            // caller.
            try
            {
                // Null or empty falls back to the default name, so callers may pass null.
                if (string.IsNullOrEmpty(logName))
                {
                    logName = CONST_EventLogName;
                }
                // The first argument of EventLog.WriteEntry is the event source, and the enum
                // value becomes the event ID, which must fit 0 to 65535 or the call throws.
                EventLog.WriteEntry(logName, errMsg, errType, (int)eSFEvent);
            }
            catch (Exception ex)
            {
                // A failed write falls back to Trace, so the message is still recorded along with
                // the exception chain.
                Trace.WriteLine("Error during WriteErrorEventLogEntry. " + errMsg + " " + sxDebug.GetRecursiveException(ex));
            }
        }
    }
}
