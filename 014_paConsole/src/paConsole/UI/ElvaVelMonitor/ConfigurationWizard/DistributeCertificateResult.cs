/*
 * Holds the outcome of distributing a certificate, a success flag plus an error message, set once
 * in the constructor and read-only outside the class.
 */
namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public class DistributeCertificateResult
    {
        private bool _success;
        private string _errorMessage;
        

        /// <summary>
        /// Both values are set through the private setters. Callers cannot change them afterwards.
        /// </summary>
        public DistributeCertificateResult(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }

        public bool Success
        {
            get
            {
                return _success;
            }
            private set
            {
                _success = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            private set
            {
                _errorMessage = value;
            }
        }
    }

}
