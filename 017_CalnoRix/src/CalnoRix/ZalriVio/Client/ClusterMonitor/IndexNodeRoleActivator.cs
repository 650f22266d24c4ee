/*
 * Starts the association manager's index role before marking this role active, and stops it before
 * marking the role inactive. If StartIndexRole throws, the base call is skipped and the active
 * flag stays as it was.
 */
using System;
using ZalriVio.ClusterMonitor;
using CalnoRix.ZalriVio.Client.Records.Associations;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class IndexNodeRoleActivator : BaseRoleActivationHandler
	{
		public IndexNodeRoleActivator(IAssociationNodeManager associationManager)
		{
			this.associationManager = associationManager;
		}

		public override eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			this.associationManager.StartIndexRole();
			return base.ActivateRole(roleAssignmentId);
		}

		public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			this.associationManager.StopIndexRole();
			return base.DeActivateRole(roleAssignmentId);
		}

		private IAssociationNodeManager associationManager;
	}
}
