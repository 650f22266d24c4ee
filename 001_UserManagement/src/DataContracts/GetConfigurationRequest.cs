/*
 * Data contract for a configuration request. It names the organization and user as strings and can
 * carry the full selected OrganizationInfo. It also holds the passphrase, environment hash,
 * organization size, client IP address, application version and two tick counts about login
 * timing.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetConfigurationRequest
    {
        [DataMember]
        public string OrganizationId { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public OrganizationInfo SelectedOrganization { get; set; }

        [DataMember] 
        public string Passphrase { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        [DataMember]
        public OrganizationSize eOrganizationSize { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public long LoginRaceLAGTicks { get; set; }

        [DataMember]
        public long LoginTimeTicks { get; set; }
        }
}
