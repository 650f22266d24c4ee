/*
 * Holds the result of an SBA remediation: download state, error text and SBA id.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class SbaRemediateResponse 
    {
        public SbaDownloadState State { get; set; }
        public string Error { get; set; }
        public string SbaId { get; set; }
    }
}
