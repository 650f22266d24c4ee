namespace NvidiaGPUTester.ConnectionProvider
{
    /// <summary>
    /// Represents the response from a connection attempt.
    /// </summary>
    public class ConnectionProviderResponse
    {
        /// <summary>
        /// Parameterless constructor for the ConnectionProviderResponse class.
        /// </summary>
        public ConnectionProviderResponse()
        {
        }

        /// <summary>
        /// Indicates whether the connection attempt was successful.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Holds any error message if the connection attempt failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Left null by Connect, Disconnect and ExecuteCommand in the shown code. Callers must not
        /// rely on it carrying the command result.
        /// </summary>
        public object Output { get; set; }
    }
}
