namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Tells how often a URL is polled.
    /// </summary>
    public enum Frequency
    {
        Medium,
        Small,
        Once
    }
    /// <summary>
    /// URL entry with its polling frequency and paging flag.
    /// </summary>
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
