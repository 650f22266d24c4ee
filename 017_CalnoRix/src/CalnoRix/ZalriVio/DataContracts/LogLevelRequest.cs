namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// Raise a monitor's log level for a while (LogDuration) on the given loggers; the logs are
    /// then uploaded to the remediation uploader.
    /// </summary>
    public class LogLevelRequest : RequestToMonitor
    {
        public string LogLevel { get; set; }

        public int LogDuration { get; set; }

        public string Loggers { get; set; }

        public string EncryptedRequestId { get; set; }

        public string RemediationUploaderUrl { get; set; }
    }
}
