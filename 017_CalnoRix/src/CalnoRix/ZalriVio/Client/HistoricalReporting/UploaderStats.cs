namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Counts of the historical-reporting uploader's outcomes: tickets uploaded, and service and
    /// close-ticket errors.
    /// </summary>
    public class UploaderStats
    {
        public int UploadedTickets { get; set; }

        public int ServiceErrors { get; set; }

        public int CloseErrors { get; set; }
    }
}
