/*
 * Data contract reporting why a user has no computers: passphrase, user identifiers, the chosen
 * reasons, free reason text, the reasons' order and a closed-control value, all as plain
 * serialized fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UserManagement.Helpers;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class NoComputersReasonRequest
    {
        public NoComputersReasonRequest()
        {
            // Reasons starts as an empty list so a sender can add to it at once; the
            // DataContractSerializer does not run constructors, so on a received object Reasons
            // comes only from the message.
            Reasons = new List<ReasonsForNoComputers>();
        }

        /// <summary>
        /// the passphrase agreed with the webservices server
        /// </summary>
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public string DRID { get; set; }
        [DataMember]
        public string UserEmail { get; set; }
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public List<ReasonsForNoComputers> Reasons { get; set; }
        [DataMember]
        public string MyOwnReasonText { get; set; }
        [DataMember]
        public string ReasonsOrder { get; set; }
        [DataMember]
        public string ClosedControl { get; set; }

    } //class
}
