/*
 * Carries what a lead conversion needs: environment and user ids, the account, contact, lead and
 * opportunity object ids, a DRID and an environment name. It also carries row id, record and
 * retention times, a failure count and the last status and message. XmlAttribute without a name
 * uses each property name as the attribute name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Derives from no request type, so its tracking fields are declared directly here.
    /// </summary>
    [DataContract]
   public class ConvertLeadRequest
    {
       [DataMember, XmlAttribute]
       public Guid EnvGuid { get; set; }
       [DataMember, XmlAttribute]
       public string AccountSFObjectId { get; set; }
       [DataMember, XmlAttribute]
       public Guid UserGuid { get; set; }
       [DataMember, XmlAttribute]
       public string ContactSFObjectId { get; set; }
       [DataMember, XmlAttribute]
       public string LeadSFObjectId { get; set; }
       /// <summary>
       /// DRID is a string here, while CreateAccountResquest declares it as Int32, so moving a
       /// value between them needs a conversion.
       /// </summary>
       [DataMember, XmlAttribute]
       public string DRID { get; set; }
       [DataMember, XmlAttribute]
       public string EnvName { get; set; }
       [DataMember, XmlAttribute]
       public DateTime RecordTime { get; set; }
       [DataMember, XmlAttribute]
       public DateTime RetentionTime { get; set; }
       [DataMember, XmlAttribute]
       public int FailureCount { get; set; }
       [DataMember, XmlAttribute]
       public string LastStatus { get; set; }
       [DataMember, XmlAttribute]
       public string LastMessage { get; set; }
       [DataMember, XmlAttribute]
       public Guid RowId { get; set; }
       [DataMember, XmlAttribute]
       public string OpportunitySFId { get; set; }
       /// <summary>
       /// A separate member from AccountSFObjectId; both are serialized independently and nothing
       /// here ties their values together.
       /// </summary>
       [DataMember, XmlAttribute]
       public string AccountSFId { get; set; }
    }
}
