/*
 * Wraps a list of AccountInfo records in one response, and the constructor creates that list so a
 * new response starts empty rather than null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class AccountsForSFResponse
    {
        public AccountsForSFResponse()
        {
            Accounts = new List<AccountInfo>();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so after deserialization this list is
        /// null if the element is absent.
        /// </summary>
        [DataMember]
        public List<AccountInfo> Accounts {get; set;}
    }
}
