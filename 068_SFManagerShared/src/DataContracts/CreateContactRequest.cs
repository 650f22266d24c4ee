/*
 * Carries the data for creating a contact, shaped so that both DataContractSerializer and
 * XmlSerializer can handle it. Every property has a DataMember attribute and an XmlAttribute with
 * the same name, so XmlSerializer writes each one as an attribute rather than a child element.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Without Order values, DataContractSerializer sorts the members alphabetically, so their
    /// order in this file does not affect the data-contract output.
    /// </summary>
    [DataContract]
    public class CreateContactRequest
    {
        /// <summary>
        /// Renaming a property changes its DataMember name, but the XmlAttribute string still fixes
        /// the XML name, so the two formats would no longer match.
        /// </summary>
        [DataMember]
        [XmlAttribute("UserGuid")]
        public Guid UserGuid { get; set; }

        [DataMember]
        [XmlAttribute("Email")]
        public String Email { get; set; }

        [XmlAttribute("FirstName")]
        [DataMember]
        public String FirstName { get; set; }

         [DataMember]
         [XmlAttribute("LastName")]

        public String LastName { get; set; }


        /// <summary>
        /// DateTime is not nullable, so an unset value is sent as DateTime.MinValue instead of
        /// being left out.
        /// </summary>
        [DataMember]
        [XmlAttribute("WhenCreated")]
        public DateTime WhenCreated { get; set; }


         [DataMember]
         [XmlAttribute("sAMAccountName")]
        public String sAMAccountName { get; set; }


         [DataMember]
         [XmlAttribute("CreationIP")]
        public String CreationIP { get; set; }


        [XmlAttribute("CreatedCountry")]
         [DataMember]
        public String CreatedCountry { get; set; }


         [DataMember]
         [XmlAttribute("LastVersion")]
        public String LastVersion { get; set; }

        [XmlAttribute("IsOfflineFileGenerated")]
         [DataMember]
        public bool IsOfflineFileGenerated { get; set; }


        /// <summary>
        /// If this is never assigned, it is serialized as DateTime.MinValue.
        /// </summary>
        [XmlAttribute("UnsubscribeDate")]
         [DataMember]
        public DateTime UnsubscribeDate { get; set; }


        [XmlAttribute("LogonCount")]
         [DataMember]
        public int LogonCount { get; set; }


         [DataMember]
         [XmlAttribute("ApplicationUsageTime")]
        public int ApplicationUsageTime { get; set; }


        [XmlAttribute("TotalUsageTime")]
         [DataMember]
        public int TotalUsageTime { get; set; }


         [DataMember]
         [XmlAttribute("ForegroundUsageTime")]
        public int ForegroundUsageTime { get; set; }


         [DataMember]
         [XmlAttribute("IdleUsageTime")]
        public int IdleUsageTime { get; set; }


         /// <summary>
         /// XmlSerializer leaves a null string attribute out of its output.
         /// </summary>
         [DataMember]
         [XmlAttribute("SFObjectId")]
        public string SFObjectId { get; set; }


         [DataMember]
         [XmlAttribute("EnvGuid")]
        public Guid EnvGuid { get; set; }


         [DataMember]
         [XmlAttribute("CreateNew")]
        public bool CreateNew { get; set; }


         [DataMember]
         [XmlAttribute("SFLeadToConvertObjectId")]
        public String SFLeadToConvertObjectId { get; set; }


         [DataMember]
         [XmlAttribute("DRID")]
         public int DRID { get; set; }
    }
}
