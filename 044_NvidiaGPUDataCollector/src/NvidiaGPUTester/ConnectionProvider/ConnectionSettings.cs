namespace NvidiaGPUTester.ConnectionProvider
{
    /// <summary>
    /// Represents options for SSH connection.
    /// </summary>
    public class ConnectionSettings
    {
        /// <summary>
        /// Parameterless constructor for the ConnectionSettings class.
        /// </summary>
        public ConnectionSettings()
        {
        }

        /// <summary>
        /// Gets or sets the host of the SSH server.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the port of the SSH server.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the username for SSH authentication.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password for SSH authentication.
        /// </summary>
        public string Password { get; set; }
    }
}
