namespace AzureCloud.API.Models.SessionHosts
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/rest/api/desktopvirtualization/session-hosts/list?tabs=HTTP#sessionhosthealthcheckfailuredetails
    /// </summary>
    public class SessionHostHealthCheckFailureDetails
    {
        /// <summary>
        /// Original value.
        /// </summary>
        private int _errorCode;

        /// <summary>
        /// Original value.
        /// </summary>
        private string _lastHealthCheckDateTime;

        /// <summary>
        /// Original value.
        /// </summary>
        private string _message;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionHostHealthCheckFailureDetails"/> class.
        /// </summary>
        public SessionHostHealthCheckFailureDetails()
        {
        }

        /// <summary>
        /// Gets the errorCode.
        /// </summary>
        /// <value>
        /// Error code isn't defined at this time. It will be mapped to an anonymized user visible string
        /// </value>
        public int errorCode
        {
            get
            {
                // Holds zero both when the service reports zero and when the field was absent, so
                // zero alone does not show that an error code was sent.
                return this._errorCode;
            }

            set
            {
                this._errorCode = value;
            }
        }

        /// <summary>
        /// Gets the lastHealthCheckDateTime.
        /// </summary>
        /// <value>
        /// DateTime the agent last attempted this healthCHeck
        /// </value>
        public string lastHealthCheckDateTime
        {
            get
            {
                // Kept as the raw string from the payload rather than parsed, so no date format is
                // imposed here and an unparseable value still loads.
                return this._lastHealthCheckDateTime;
            }

            set
            {
                this._lastHealthCheckDateTime = value;
            }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// Error message if one is returned from healthCheck
        /// </value>
        public string message
        {
            get
            {
                // May be null when the health check returned no message.
                return this._message;
            }

            set
            {
                this._message = value;
            }
        }
    }
}
