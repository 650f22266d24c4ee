using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager
{
    /// <summary>
    /// Restriction checks for virtual agents; both validate methods return without throwing, so no
    /// connection or deployment is ever rejected here.
    /// </summary>
    public class VirtualAgentConnectionRestrictionValidator : IAgentConnectionRestrictionValidator
    {
        public void ValidateAgentConnectionRestrictions(AgentConnection connection, cuAgentInfo agentInfo, IConnectionUserIdentityProvider identityProvider)
        {
        }

        public void ValidateDeplymentOrganizationRestrictions(OrganizationId organization, IConnectionUserIdentityProvider identity)
        {
        }

        /// <summary>
        /// Always reports false, so deployment is not enforced for any computer tree item.
        /// </summary>
        public bool EnforceDeployment(cuComputerTreeItem config)
        {
            return false;
        }
    }
}
