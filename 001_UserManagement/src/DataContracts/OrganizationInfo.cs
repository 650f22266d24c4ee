/*
 * Contract describing an organization: its Guid, environment Guid, name, owner and screenshot
 * restriction.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationInfo
    {
        public OrganizationInfo()
        {
        }
        
        [DataMember]
        public Guid OrganizationId { get; set; }

        [DataMember]
        public Guid EnvironmentId { get; set; }

        [DataMember]
        public string OrganizationName { get; set; }

        [DataMember]
        public ScreenshotRestriction ScreenshotRestriction { get; set; }

        [DataMember]
        public string OrganizationOwner { get; set; }

        /// <summary>
        /// Shared instance with Guid.Empty and the name "Standalone". It is not a DataMember, and
        /// its properties have public setters, so changing them changes it for every user.
        /// </summary>
        public static readonly OrganizationInfo StandAlone = new OrganizationInfo { OrganizationId = Guid.Empty, OrganizationName = "Standalone"};
    }
}
