namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// Settings and report names shared by the remediation zip file uploaders.
    /// </summary>
    public static class RemediationZipFilesUploaderConfig
    {
        // Linear back-off between upload tries: Math.Min(MILLISECONDS_DELAY * try, MAX_DELAY).
        public const int MILLISECONDS_DELAY = 2000;
        public const int MAX_DELAY = 10000;
        public const int MAX_TRIES = 3;

        // Timeout of the http client that probes the IsAlive url of the upload service.
        public const int TIMEOUT_ISHEALTHY_IN_SECONDS = 20;

        public const string LOGGERS_ZIPPING_CANCELLED = "ZipLogsWasCancelled";
        public const string LOGGERS_ZIPPING_UPLOAD_SUCCESS = "UploadZipFileSuccessful";
        public const string LOGGERS_ZIPPING_UPLOAD_FAILURE = "FailureToUploadZipFile";
        public const string LOGGERS_ZIPPING_UPLOAD_START = "ZipFileStartUpload";
        public const string LOGGERS_ZIPPING_UPLOADER_SERVICE_DOWN = "RemediationUploaderServiceIsNotAlive";
    }
}
