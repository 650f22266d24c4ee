/*
 * Carries one machine's test outcome to OnTestResult subscribers: the machine id, the eTestState
 * and the error text, all set once in the constructor and read-only after that.
 */
using CalnoRix.ZalriVio.Client;
using System;

namespace paConsole.UI.LinuxDC
{
    internal class LinuxConnectionTestResultEventArgs : EventArgs
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Guid myExtensionId;

        private string myErrorMessage;

        /// <summary>
        /// The manager passes a machine id as extensionId, not the id of a connection.
        /// </summary>
        public LinuxConnectionTestResultEventArgs(Guid extensionId, eTestState result, string errorMessage)
        {
            ExtensionID = extensionId;
            Result = result;
            ErrorMessage = errorMessage;
        }
        public Guid ExtensionID
        {
            get
            {
                return myExtensionId;
            }
            private set
            {
                myExtensionId = value;
            }
        }

        public eTestState Result
        {
            get;
            private set;
        }

        public string ErrorMessage
        {
            get
            {
                return myErrorMessage;
            }
            private set
            {
                myErrorMessage = value;
            }
        }
    }
}
