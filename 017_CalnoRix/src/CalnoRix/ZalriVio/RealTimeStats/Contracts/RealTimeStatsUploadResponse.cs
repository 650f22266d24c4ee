namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// Whether an upload was taken, the seconds until the next one and the upload method from now
    /// on.
    /// </summary>
    public class RealTimeStatsUploadResponse
    {
        public bool IsUpload { get; set; }

        public int UploadSecondsInterval { get; set; }

        public int UploadMethod { get; set; }
    }
}
