using System;
using ZalriVio.Configuration.Client;
using CalnoRix.ZalriVio.ZalriVioEngine.Actions.RightMenu.Configuration.ConfigStorePersistency;

namespace A
{
	internal interface JDB
	{
		/// <summary>
		/// Removes the content of the actions cache.
		/// </summary>
		void R(string machinesGroupId, string actionId, Exception error);
		
		/// <summary>
		/// Updates the action's cached status.
		/// </summary>
		void O(string cuid, string machinesGroupId, string actionId, Exception error);
	}
}
