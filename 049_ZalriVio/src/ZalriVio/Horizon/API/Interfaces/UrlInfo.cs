/*
 * Describes one URL to query, with its paging flag and frequency.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public class UrlInfo
    {
        public UrlInfo()
        {
        }

        public string Url { get; set; }
        public bool Paging { get; set; }
        public Frequency Frequency { get; set; }
    }
}
