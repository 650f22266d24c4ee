using System;
using CalnoRix.ZalriVio.Security;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Provides the associated organization to a login session.
    /// </summary>
    public class OrganizationContext : PasswordContext
    {
        /// <summary>
        /// The organization information instance.
        /// </summary>
        private OrganizationInfo organization;

        private OrgConfigInfo orgInfo;
        private Guid envId;
        /// <summary>
        /// class constructor.
        /// </summary>
        public OrganizationContext()
        { }

        /// <summary>
        /// Gets/sets the organization info object for this login session.
        /// </summary>
        public OrganizationInfo Organization
        {
            get { return this.organization; }
            set { this.organization = value; }
        }

        public OrgConfigInfo OrgInfo
        {
            get { return this.orgInfo; }
            set { this.orgInfo = value; }
        }

        public Guid EnvId
        {
            get { return this.envId; }
            set { this.envId = value; }
        }

        public void SetOrgInfo(OrgConfigInfo orgInfo)
        {
            this.OrgInfo = orgInfo;
        }

        /// <summary>
        /// Updates the identity organization id.
        /// </summary>
        /// <param name="orgId">The new 'organization id' to set.</param>
        public void UpdateOrganizationId(string orgId)
        {
            // Throws if Organization is null or orgId is not a valid Guid string.
            Organization.OrganizationId = new Guid(orgId);
        }

        /// <summary>
        /// Gets the identity organization name or an empty string in case there is no such one.
        /// </summary>
        /// <returns>Returns the identity organization name or an empty string in case there is no such one.</returns>
        public override string ToString()
        {
            // May still return null when an organization exists but has no name.
            return this.Organization == null ? string.Empty : this.Organization.OrganizationName;
        }
    }
}
