using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Request asking whether a name is still free, looked up either by account name or by e-mail
    /// as SearchByEMail selects.
    /// </summary>
    [DataContract]
    public class NameAvailabilityRequest
    {
        #region ===  Profile ===
        /// <summary>
        /// if need to search by e-mail and not by AD account name; defaults = false
        /// </summary>
        [DataMember]
        public bool SearchByEMail { get; set; }
        /// <summary>
        /// if SearchByEMail == false this holds AD account name, if SearchByEMail == true this holds user e-mail;
        /// </summary>
        [DataMember]
        public string UniqueName { get; set; }
        /// <summary>
        /// secure web services communication
        /// </summary>
        [DataMember]
        public string Passphrase { get; set; }
        /// <summary>
        /// hashing gained info about the client environment
        /// </summary>
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
        #endregion
    }
}
