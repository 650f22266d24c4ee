using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class holds one lead that may be created
    /// </summary>
    [DataContract]
    public class LeadInfo: CreateLeadRequest
    {
        /// <summary>
        /// Data members of this type are serialized after those inherited from CreateLeadRequest.
        /// </summary>
        [DataMember]
        [XmlAttribute("RowId")]
        public Guid RowId { get; set; }

        [DataMember]
        [XmlAttribute("RecordTime")]
        public DateTime RecordTime { get; set; }

        [DataMember]
        [XmlAttribute("RetentionTime")]
        public DateTime RetentionTime { get; set; }
     
        [DataMember]
        [XmlAttribute("FailureCount")]
        public int FailureCount { get; set; }

        [DataMember]
        [XmlAttribute("LastStatus")]
        public string LastStatus { get; set; }

        [DataMember]
        [XmlAttribute("LastMessage")]
        public string LastMessage { get; set; }

        /// <summary>
        /// Will return the email till the @ domain.
        /// Cannot return All email text because of the email may start with special chars that destroyes the query
        /// </summary>
        /// <returns></returns>
        public string GetEmailWithoutDomain()
        {
            // Returns the literal text "NULL", not a null reference, so callers always receive a
            // string.
            if (string.IsNullOrEmpty(this.Email))
            {
                return "NULL";
            }
            int atInd = this.Email.IndexOf('@');
            // An address without '@' gets the same "NULL" marker as an empty one.
            if (atInd == -1)
            {
                return "NULL";
            }
            return this.Email.Substring(0, atInd);
        }
    }
}
