/*
 * Covariant contract: applies an Action of T to a tree item, and clears items.
 */
using System;

namespace A
{
	internal interface JAN<out T>
	{
		void UpdateItem(CalnoRix.ZalriVio.Client.cuTreeItem item, Action<T> updateAction);

		void ClearItems();
	}
}
