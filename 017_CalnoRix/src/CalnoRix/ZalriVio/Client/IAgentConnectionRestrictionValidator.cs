using ZalriVio.ConfigurationModels.Models.ComputerGroup;
using ZalriVio.ConfigurationModels.Models.ComputerItem;
using CalnoRix.ZalriVio.ConfigurationModels.Models;
using CalnoRix.ZalriVio.Client.LicenseManagement;

namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.Configuration;

    /// <summary>
    /// Validates agent connections and deployments against organization policy. Violations are
    /// reported by the implementation, since the void methods return no result.
    /// </summary>
    public interface IAgentConnectionRestrictionValidator
    {
        #region Methods

        /// <summary>
        /// calls each of the restricted actions provider to ensure the state of the connecting instance against the policy
        /// </summary>
        /// <param name="connection">the connection on which to validate restrictions against for a certain identity</param>
        void ValidateAgentConnectionRestrictions(Client.AgentsManagement.Connections.AgentConnection connection,
            cuAgentInfo agentInfo, IConnectionUserIdentityProvider identityProvider);

        /// <summary>
        /// Checks deployment into the given organization for the identity, before the deployment
        /// takes place.
        /// </summary>
        void ValidateDeplymentOrganizationRestrictions(OrganizationId organization, IConnectionUserIdentityProvider identity);

        /// <summary>
        /// Returns whether deployment should be enforced for this computer tree item.
        /// </summary>
        bool EnforceDeployment(cuComputerTreeItem config);
        #endregion
    }
}
