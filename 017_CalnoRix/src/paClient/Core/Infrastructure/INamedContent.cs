/*
 * Pairs a name with raw byte content, both read-only properties.
 */
namespace paClient.Core.Infrastructure
{
	internal interface INamedContent
	{
		string Name { get; }
		byte[] Content { get; }
	}
}
