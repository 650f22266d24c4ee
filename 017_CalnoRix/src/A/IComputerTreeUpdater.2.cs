/*
 * Extends the folder tree updater with computer handling: replacing the whole set from a
 * concurrent dictionary keyed by string, clearing it, and applying pairs of computer tree items
 * together with folder updates.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace A
{
	internal interface IComputerTreeUpdater : IFolderTreeUpdater
	{
		void SetComputers(ConcurrentDictionary<string, cuComputerTreeItem> computers);
		void ClearComputers();
		void UpdateComputers(IEnumerable<Tuple<cuComputerTreeItem, cuComputerTreeItem>> changes, FoldersUpdateData foldersUpdate);
	}
}
