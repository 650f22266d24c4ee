/*
 * Maps the toolsInfo element: status and version stay raw strings, while timeOfRecord must parse
 * as a 64-bit integer.
 */
using System.Xml.Serialization;

namespace ZalriVio.Horizon.API.Uag
{
    public class ToolsInfo
    {
        [XmlElement("vmToolsStatus")]
        public string VmToolsStatus { get; set; }
        
        [XmlElement("vmToolsVersion")]
        public string VmToolsVersion { get; set; }
        
        [XmlElement("timeOfRecord")]
        public long TimeOfRecord { get; set; }
    }
}
