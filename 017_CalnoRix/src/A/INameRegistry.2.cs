/*
 * Declares a membership test for a name and a read-only collection of names, optionally including
 * all of them.
 */
using System.Collections.Generic;

namespace A
{
	internal interface INameRegistry
	{
		bool Contains(string name);

		IReadOnlyCollection<string> GetNames(bool includeAll);
	}
}
