namespace AzureCloud.API.Models.SessionHosts
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/rest/api/desktopvirtualization/session-hosts/list?tabs=HTTP#sessionhosthealthcheckreport
    /// </summary>
    public class SessionHostHealthCheckReport
    {
        /// <summary>
        /// Original value.
        /// </summary>
        private SessionHostHealthCheckName _healthCheckName;

        /// <summary>
        /// Original value.
        /// </summary>
        private SessionHostHealthCheckResult _healthCheckResult;


        /// <summary>
        /// Original value.
        /// </summary>
        private SessionHostHealthCheckFailureDetails _additionalFailureDetails;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionHostHealthCheckReport"/> class.
        /// </summary>
        public SessionHostHealthCheckReport()
        {
        }

        /// <summary>
        /// Gets the healthCheckName.
        /// </summary>
        /// <value>
        /// Health Check Name
        /// </value>
        public SessionHostHealthCheckName healthCheckName
        {
            get
            {
                // Enum member names must match the service values for deserialization; an unknown
                // value can fail the whole session host read.
                return this._healthCheckName;
            }

            set
            {
                this._healthCheckName = value;
            }
        }

        /// <summary>
        /// Gets the healthCheckResult.
        /// </summary>
        /// <value>
        /// Result of healthCheck.
        /// </value>
        public SessionHostHealthCheckResult healthCheckResult
        {
            get
            {
                // Read together with healthCheckName; a report carries one named check and its
                // outcome.
                return this._healthCheckResult;
            }

            set
            {
                this._healthCheckResult = value;
            }
        }

        /// <summary>
        /// Gets the additionalFailureDetails.
        /// </summary>
        /// <value>
        /// Additional details about the health check failure.
        /// </value>
        public SessionHostHealthCheckFailureDetails additionalFailureDetails
        {
            get
            {
                // Null when the check reported no failure details, so callers must check before
                // reading the error code or message.
                return this._additionalFailureDetails;
            }

            set
            {
                this._additionalFailureDetails = value;
            }
        }
    }
}
