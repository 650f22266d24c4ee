/*
 * Applies an update action to a cuTreeItem and clears items; T is declared covariant.
 */
using System;
using CalnoRix.ZalriVio.Client;

namespace paClient.Core.Infrastructure
{
	internal interface ITreeItemUpdater<out T>
	{
		void UpdateItem(cuTreeItem item, Action<T> updateAction);
		void ClearItems();
	}
}
