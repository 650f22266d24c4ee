/*
 * Shared state for role handlers: whether the role is active, when it last changed, and the role
 * manager handed in by Initialize. Subclasses override ActivateRole and DeActivateRole and call
 * these versions to keep the flag and timestamp current.
 */
using System;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public abstract class BaseRoleActivationHandler : IRoleActivationHandler
	{
		protected BaseRoleActivationHandler()
		{
		}

		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}

		public DateTime UpdateTime
		{
			get
			{
				return this._updateTime;
			}
			private set
			{
				this._updateTime = value;
			}
		}

		public virtual eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			this.IsActive = true;
			// UpdateTime is kept in UTC and only changed here and in DeActivateRole.
			this.UpdateTime = DateTime.UtcNow;
			return eRoleStatus.Assigned;
		}

		public virtual eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			this.UpdateTime = DateTime.UtcNow;
			this.IsActive = false;
			return eRoleStatus.Removed;
		}

		public void Initialize(IRoleManager roleManager)
		{
			this.roleManager = roleManager;
		}

		private bool isActive;

		/// <summary>
		/// Set only by Initialize; it stays null until Initialize is called.
		/// </summary>
		protected IRoleManager roleManager;

		private DateTime _updateTime;
	}
}
