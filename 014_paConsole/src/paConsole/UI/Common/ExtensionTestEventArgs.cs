/*
 * Event data for the outcome of testing one extension. It carries the extension's ID, its test
 * state and an error message, all set once in the constructor and read-only to subscribers.
 */
using System;

namespace paConsole.UI.Common
{
    class ExtensionTestEventArgs : EventArgs
    {
        /// <summary>
        /// The message is stored exactly as given, so it may be null or empty.
        /// </summary>
        public ExtensionTestEventArgs(Guid extensionID, CalnoRix.ZalriVio.Client.eTestState testResult, string errorMessage)
        {
            ExtensionID = extensionID;
            Result = testResult;
            ErrorMessage = errorMessage;
        }

        // Get an instance of logger for this class
        protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Guid ExtensionID { get; private set; }
        public CalnoRix.ZalriVio.Client.eTestState Result { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}
