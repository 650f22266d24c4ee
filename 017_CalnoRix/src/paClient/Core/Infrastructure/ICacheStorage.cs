/*
 * Exposes a cache file path together with an ICacheConfigurationSerializer for that cache.
 */
namespace paClient.Core.Infrastructure
{
	internal interface ICacheStorage
	{
		string GetFilePath();
		ICacheConfigurationSerializer GetSerializer();
	}
}
