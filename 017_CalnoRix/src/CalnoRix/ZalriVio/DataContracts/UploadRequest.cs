namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// Upload a monitor's diagnostics to the remediation uploader; the uploader address and the
    /// encrypted request id travel in the log level request it extends.
    /// </summary>
    public class UploadRequest : LogLevelRequest
    {
    }
}
