/*
 * Declares updating a tree item through a callback that receives a covariant TUpdate value, and
 * clearing all items.
 */
using CalnoRix.ZalriVio.Client;
using System;

namespace A
{
	internal interface ITreeItemUpdater<out TUpdate>
	{
		void UpdateItem(cuTreeItem item, Action<TUpdate> updateAction);

		void ClearItems();
	}
}
