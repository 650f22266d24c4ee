// Stands in for the SplunkReporter library's SplunkParams: what the stats and events reporter
// (the HTTP event collector reporter) is started with: the collector, its token and the fields
// every event carries.
namespace SplunkReporter
{
    public class SplunkParams : IParameter
    {
        public string ServiceUrl { get; set; }

        public string Token { get; set; }

        public string Source { get; set; }

        public string SourceType { get; set; }

        public string Index { get; set; }

        public string Host { get; set; }

        public string OrganizationId { get; set; }

        public string OrganizationName { get; set; }

        public string NodeId { get; set; }

        public string CoordinatorId { get; set; }

        public long StartTimeUnixUTC { get; set; }

        public bool IsServiceInitialize { get; set; }

        public HttpReporter Service { get; set; }
    }
}
