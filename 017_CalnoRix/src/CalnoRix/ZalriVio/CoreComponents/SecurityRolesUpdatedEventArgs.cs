/*
 * Event payload holding the IDs of updated or created roles and of deleted roles as two read-only
 * collections.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public class SecurityRolesUpdatedEventArgs : EventArgs
	{
		private readonly IReadOnlyCollection<string> _deletedRoleIds;
		private readonly IReadOnlyCollection<string> _updatedOrCreatedRoleIds;

		/// <summary>
		/// Updated or created IDs come first here. The properties list them in the other order.
		/// </summary>
		public SecurityRolesUpdatedEventArgs(IReadOnlyCollection<string> updatedOrCreatedRoleIds, IReadOnlyCollection<string> deletedRoleIds)
		{
			_updatedOrCreatedRoleIds = updatedOrCreatedRoleIds;
			_deletedRoleIds = deletedRoleIds;
		}

		public IReadOnlyCollection<string> DeletedRoleIds => _deletedRoleIds;

		public IReadOnlyCollection<string> UpdatedOrCreatedRoleIds => _updatedOrCreatedRoleIds;
	}
}
