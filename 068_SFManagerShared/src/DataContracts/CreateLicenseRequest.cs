using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class holds one license that may be created
    /// </summary>
    [DataContract]
    public class CreateLicenseRequest
    {
        /// <summary>
        /// Every member here uses its property name as the wire name in both serializers, so
        /// renames change the contract.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public Guid Env_Guid { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public Guid LicenseId { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string SFEnvId { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string LicenseClass { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string LicenseVersion { get; set; }

        /// <summary>
        /// An int that is never set goes out as 0, so a zero quantity or limit cannot be told apart
        /// from a missing value.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public int Quantity { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public int SessionsLimit { get; set; }

        /// <summary>
        /// DateTime is not nullable, so a licence with no expiry set goes out as DateTime.MinValue.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public DateTime WhenExpires { get; set; }

        /// <summary>
        /// This is the city of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string City { get; set; }

        /// <summary>
        /// This is the Country of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string Country { get; set; }

        /// <summary>
        /// This is the HomePostalAddress of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string HomePostalAddress { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string Email { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string FirstName { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string LastName { get; set; }

        /// <summary>
        /// This is the State of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string State { get; set; }

        /// <summary>
        /// SubscriptionFee and TotalAmmount are whole numbers, so no fractional amount fits here.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public int SubscriptionFee { get; set; }

        /// <summary>
        /// This is the Telephone of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string TelephoneNumber { get; set; }

        /// <summary>
        /// The spelling "TotalAmmount" is the serialized name and must stay as it is for
        /// compatibility.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public int TotalAmmount { get; set; }

        /// <summary>
        /// This is the Zip of the SF User if exist. This is not a required info and if SF user must be created, this will be written before create...
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string Zip { get; set; }

        /// <summary>
        /// An unset bool goes out as false, the same as an explicit false.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public bool CreateNew { get; set; }

        /// <summary>
        /// SFObjectId is an independent string member, with no check here against CreateNew.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public string SFObjectId { get; set; }
    }
}
