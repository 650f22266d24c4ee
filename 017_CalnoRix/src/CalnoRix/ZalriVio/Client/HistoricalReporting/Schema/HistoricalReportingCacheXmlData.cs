using System.Text;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    /// <summary>
    /// The XML cache file's envelope: the object's XML text and the checksum of that text.
    /// </summary>
    public class HistoricalReportingCacheXmlData
    {
        public string XmlContent { get; set; }

        public string CheckSum { get; set; }

        public string ComputeHash(Encoding encoder)
        {
            return new CacheHashCalculator().ComputeHash(encoder, XmlContent);
        }
    }
}
