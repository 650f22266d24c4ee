/*
 * Maps the viewEdgeServiceStats element: backend and edge service states as raw strings, a counter
 * of unrecognized requests, and a list of per-protocol entries, each with its own status, session
 * figures and counter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalriVio.Horizon.API.Uag
{
    public class ViewEdgeServiceStats
    {
        [XmlElement("backendStatus")]
        public BackendStatus BackendStatus { get; set; }

        [XmlElement("edgeServiceStatus")]
        public EdgeServiceStatus EdgeServiceStatus { get; set; }

        [XmlElement("xmlapiUnrecognizedRequestsCount")]
        public int XmlApiUnrecognizedRequestsCount { get; set; }

        /// <summary>
        /// There is no wrapper element, so every protocol child repeated directly under
        /// viewEdgeServiceStats is added to this list in document order.
        /// </summary>
        [XmlElement("protocol")]
        public List<Protocol> Protocols { get; set; }
    }

    public class BackendStatus
    {
        [XmlElement("reason")]
        public string Reason { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }
    }

    public class EdgeServiceStatus
    {
        [XmlElement("status")]
        public string Status { get; set; }
    }

    public class Protocol
    {
        /// <summary>
        /// Read from the name attribute on the protocol element itself, not from a child element.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("status")]
        public ProtocolStatus Status { get; set; }

        [XmlElement("sessions")]
        public int Sessions { get; set; }

        [XmlElement("maxSessions")]
        public int MaxSessions { get; set; }

        [XmlElement("unrecognizedRequestsCount")]
        public int UnrecognizedRequestsCount { get; set; }
    }

    public class ProtocolStatus
    {
        [XmlElement("reason")]
        public string Reason { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }
    }
}
