/*
 * Holds the text of the status child of the overAllStatus element, unparsed.
 */
using System.Xml.Serialization;

namespace ZalriVio.Horizon.API.Uag
{
    public class OverAllStatus
    {
        [XmlElement("status")]
        public string Status { get; set; }
    }
}
