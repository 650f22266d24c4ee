using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Response that holds the contacts to process on SF
    /// </summary>
    [DataContract]
    public class ContactsForSFResponse
    {

        /// <summary>
        /// Initializes a list of Contacts
        /// </summary>
        public ContactsForSFResponse()
        {
            // Starting with an empty list means callers can add to or enumerate Contacts without a
            // null check. The DataContract serializer does not run this constructor, so a
            // deserialized list may still be null.
            Contacts = new List<ContactInfo>();
        }
        /// <summary>
        /// Gets or Sets the Contacts list
        /// </summary>
        [DataMember]
        public List<ContactInfo> Contacts { get; set; }
    }
}
