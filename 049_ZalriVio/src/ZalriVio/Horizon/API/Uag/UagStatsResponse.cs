/*
 * Top-level shape of the accessPointStatusAndStats XML document. XmlSerializer fills it by
 * matching child elements to these properties and descending into the nested OverAllStatus,
 * ViewEdgeServiceStats, ApplianceStats and ToolsInfo types. Scalar counters default to zero and
 * nested blocks to null when their elements are absent.
 */
using System.Xml.Serialization;

namespace ZalriVio.Horizon.API.Uag
{
    /// <summary>
    /// The root name must match the document element exactly, or XmlSerializer rejects the input.
    /// </summary>
    [XmlRoot("accessPointStatusAndStats")]
    public class UagStatsResponse : XmlObject
    {
        [XmlElement("sessionCount")]
        public int SessionCount { get; set; }
        
        [XmlElement("authenticatedSessionCount")]
        public int AuthenticatedSessionCount { get; set; }
        
        [XmlElement("authenticatedViewSessionCount")]
        public int AuthenticatedViewSessionCount { get; set; }
        
        [XmlElement("openIncomingConnectionCount")]
        public int OpenIncomingConnectionCount { get; set; }
        
        [XmlElement("highWaterMark")]
        public int HighWaterMark { get; set; }
        
        [XmlElement("timeStamp")]
        public long TimeStamp { get; set; }

        [XmlElement("date")]
        public string Date { get; set; }

        [XmlElement("overAllStatus")]
        public OverAllStatus OverAllStatus { get; set; }

        [XmlElement("viewEdgeServiceStats")]
        public ViewEdgeServiceStats ViewEdgeServiceStats { get; set; }

        [XmlElement("applianceStats")]
        public ApplianceStats ApplianceStats { get; set; }

        [XmlElement("uagVersion")]
        public string UagVersion { get; set; }

        [XmlElement("uptimeInMins")]
        public int UptimeInMins { get; set; }

        [XmlElement("toolsInfo")]
        public ToolsInfo ToolsInfo { get; set; }
    }
}
