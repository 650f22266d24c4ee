/*
 * Tests whether a name is in the filter and lists its names, with an includeAll switch.
 */
using System.Collections.Generic;

namespace paClient.Core.Infrastructure
{
	internal interface INameFilter
	{
		bool Contains(string name);
		IReadOnlyCollection<string> GetNames(bool includeAll);
	}
}
