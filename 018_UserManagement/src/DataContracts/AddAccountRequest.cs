using System;
using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
    /// <summary>
    ///     The request to add an account when user is signing up. This
    ///     is the signup scenario.
    /// </summary>

    [DataContract]
    public class AddAccountRequest: BaseRequest
    {
        /// <summary>
        ///     Get or sets the user's account information.
        /// </summary>

        [DataMember]
        public UserAccount UserAccount { get; set; }

        /// <summary>
        ///     Gets or sects the environment information of the PC the sign up request is
        ///     coming from.
        /// </summary>

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        /// <summary>
        ///     Gets or set the public IP of the machine signing up a new account.
        /// </summary>

        [DataMember]
        [IPAddress]
        public string sCreationIP { get; set; }

        /// <summary>
        ///     Gets or sets the source ID that used for tracking the signup by vendor.
        /// </summary>
        [DataMember]
        public string sTraficSourceID { get; set; }

        /// <summary>
        ///     The version of the UI as seen in "Help | About
        /// </summary>
        [DataMember]
        public string AppVersion { get; set; }

        /// <summary>
        ///     The UI only field used to indicate if evteto ui url should be provided as
        ///     the product URL
        /// </summary>
        [DataMember]
        public bool IsEvteToCustomer { get; set; }

        /// <summary>
        ///     The NTAccount information to be mapped with the new GHOST account.
        /// </summary>

        [DataMember]
        public string NtAccount { get; set; }

        /// <summary>
        ///     Shadow AD users doesn't have username under "lower logon username" attribute in Active Directory.
        ///     This flag helps to bypass the account name authentication for Shadow AD users.
        /// </summary>

        [DataMember]
        public bool ShouldUseShadowAccount { get; set; }


        /// <summary>
        ///     For users who's PC is joined on a domain, this is the domain to which their PC belongs to.
        /// </summary>

        [DataMember]
        public string UserDnsDomain { get; set; }

        /// <summary>
        ///     For users who's PC is joined on a domain, this is their effective NT account name that
        ///     will show in their Ghost account belongs to the domain.
        /// </summary>

        [DataMember]
        public string SamAccountName { get; set; }

        /// <summary>
        ///     Identity of the MSP Organization if logged in via MSP Console.
        /// </summary>
        [DataMember]
        public Guid? MspOrgId { get; set; }
    }
}
