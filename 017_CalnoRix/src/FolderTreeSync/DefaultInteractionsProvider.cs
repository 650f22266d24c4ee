/*
 * Supplies the default interaction handlers: a single chat handler bound to a fixed instruction
 * id.
 */
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Generic;

namespace FolderTreeSync
{
	internal class DefaultInteractionsProvider : IActionInteractionsProvider
	{
		public IEnumerable<IActionInteractionHandler> GetActionInteractionHandlers()
		{
			return new List<IActionInteractionHandler>
			{
				new ChatActionInteractionHandler("3593d799-a200-472b-a97b-5160a7e759cf"),
			};
		}
	}
}
