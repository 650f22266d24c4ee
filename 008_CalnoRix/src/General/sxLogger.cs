using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace CalnoRix.General
{
    /// <summary>
    /// This class is a static singleton Logger
    /// Use this class from different class in CalnoRix
    /// </summary>
    public class sxLogger : sxEventLog
    {
        static sxLogger _Logger = null;

        /// <summary>
        /// sxLogger Private Constractor
        /// templated by the sxEventLog Class
        /// </summary>
        /// <param name="options">LogOptions</param>
        private sxLogger(LogOptions options)
            : base(options)
        {
        }

        /// <summary>
        /// Logs a message through the static sxLogger instance,
        /// prefixed with the name of a calling function further up the stack
        /// </summary>
        /// <param name="Message">String</param>
        /// <param name="Type">EventLogEntryType</param>
        /// <param name="FunctionsUp">Int32</param>
        public static void LogMessage(string Message, EventLogEntryType Type, int FunctionsUp)
        {
          // One frame is added to skip LogMessage itself, so FunctionsUp 0 names the direct
          // caller. The value is the method name only, despite the variable name.
          string callingClass = new StackFrame(FunctionsUp + 1).GetMethod().Name;
          // The event ID comes from the method name's string hash, so every call from the same
          // method name shares one ID. .NET Framework string hashes can be negative.
          Int32 eventID = callingClass.GetHashCode();

          Singleton.Log(callingClass + ": " + Message, Type, eventID);
        }

        /// <summary>
        /// Logs a message through the static sxLogger instance,
        /// prefixed with the name of the calling function
        /// </summary>
        /// <param name="Message">String</param>
        /// <param name="Type">EventLogEntryType</param>
        public static void LogMessage(string Message, EventLogEntryType Type)
        {
            // Frame 1 is the method that called LogMessage.
            string callingClass = new StackFrame(1).GetMethod().Name;
            Int32 eventID = callingClass.GetHashCode();

            Singleton.Log(callingClass + ": " + Message, Type, eventID);
        }

        public static void DebugMessage(string Message)
        {
            Singleton.Debug(Message);
        }

        public static sxLogger Singleton
        {
            get
            {
                // Created lazily on first use; there is no locking, so concurrent first calls can
                // build more than one instance.
                if (_Logger == null)
                {
                    _Logger = new sxLogger(LogOptions.FromRegistry);
                }
                return _Logger;
            }
        }
    }
} //namespace end
