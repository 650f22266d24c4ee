using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Loads configured servers into the folder tree and takes a name through ON.
	/// </summary>
	internal interface ZAN
	{
		/// <summary>
		/// Loads the configured servers.
		/// </summary>
		/// <param name="configuredInfrastructures">The servers loaded from the configuration file.</param>
		void Q(CalnoRix.ZalriVio.Client.cuFolderTreeConfiguration configuredInfrastructures);

		void ON(string name);
	}

	internal interface QAN: ZAN
	{
		/// <summary>
		/// Updates the tree view from the list of snapshots.
		/// </summary>
		/// <param name="snapshots">The list of snapshots</param>
		void EN(System.Collections.Concurrent.ConcurrentDictionary<string, CalnoRix.ZalriVio.Client.cuComputerTreeItem> snapshots);

		/// <summary>
		/// This method should be called only when a reload is necessary.
		/// </summary>
		void UN();

		/// <summary>
		/// Each tuple pairs two tree items for one changed entry, applied together with the folder
		/// update data.
		/// </summary>
		void WN(System.Collections.Generic.IEnumerable<System.Tuple<CalnoRix.ZalriVio.Client.cuComputerTreeItem,
			CalnoRix.ZalriVio.Client.cuComputerTreeItem>> changedItems, CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData foldersUpdateData);
	}    
}
