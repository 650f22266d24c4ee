/*
 * Describes one lead as a flat record holding download details, utm tracking values, contact and
 * location text, and a CreateNew flag with an SFObjectId. Each member is both a data contract
 * member and an XML attribute, so XmlSerializer writes the whole record as attributes of a single
 * element. LeadInfo extends this type with record-keeping fields.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class holds one lead that may be created
    /// </summary>
    [DataContract]
    public class CreateLeadRequest
    {
        [DataMember]
        [XmlAttribute("DRID")]
        public int DRID { get; set; }

        [DataMember]
        [XmlAttribute("DRGuid")]
        public Guid DRGuid { get; set; }

        [DataMember]
        [XmlAttribute("ProductCode")]
        public string ProductCode { get; set; }
        
        /// <summary>
        /// DownloadTime is a DateTime value type, so it is never null; an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [XmlAttribute("DownloadTime")]
        public DateTime DownloadTime { get; set; }
        
        [DataMember]
        [XmlAttribute("DownloadCount")]
        public int DownloadCount { get; set; }

        [DataMember]
        [XmlAttribute("Utm_content")]
        public string Utm_content { get; set; }

        [DataMember]
        [XmlAttribute("Utm_medium")]
        public string Utm_medium { get; set; }

        [DataMember]
        [XmlAttribute("Utm_campign")]
        public string Utm_campign { get; set; }

        [DataMember]
        [XmlAttribute("Utm_term")]
        public string Utm_term { get; set; }

        [DataMember]
        [XmlAttribute("Utm_source")]
        public string Utm_source { get; set; }
        
        [DataMember]
        [XmlAttribute("SourceIPAddress")]
        public string SourceIPAddress { get; set; }
        
        [DataMember]
        [XmlAttribute("Email")]
        public string Email { get; set; }

        /// <summary>
        /// Like the other value-type members, this is always written and reads false when it was
        /// never set.
        /// </summary>
        [DataMember]
        [XmlAttribute("CreateNew")]
        public bool CreateNew { get; set; }

        [DataMember]
        [XmlAttribute("SFObjectId")]
        public string SFObjectId { get; set; }

        /// <summary>
        /// An empty XmlAttribute takes the property name, so these attributes are named the same
        /// way as the explicitly named ones above.
        /// </summary>
        [DataMember]
        [XmlAttribute()]
        public string City { get; set; }
        [DataMember]
        [XmlAttribute()]
        public string Country { get; set; }
        [DataMember]
        [XmlAttribute()]
        public string CompanyName { get; set; }
        [DataMember]
        [XmlAttribute()]
        public string InternetNetworkName { get; set; }
        /// <summary>
        /// These lowercase members are separate from similarly named ones such as CompanyName, and
        /// each keeps its own name when serialized.
        /// </summary>
        [DataMember]
        [XmlAttribute()]
        public string first_name { get; set; }
        [DataMember]
        [XmlAttribute()]
        public string last_name { get; set; }
        [DataMember]
        [XmlAttribute()]
        public string company_name { get; set; }

    }
}
