namespace App
{
    /// <summary>
    /// The request that starts a cost details report: the report item's path and body.
    /// </summary>
    public class GenerateReportRequest : ListOptions
    {
        internal GenerateReportRequest(ReportRequest reportRequest) : base(reportRequest)
        {
            Body = reportRequest.RequestBody;
        }

        public string Body { get; }
    }
}
