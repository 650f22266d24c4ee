/*
 * Declares where cache configuration lives, as a file path, and which serializer handles it.
 */
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace A
{
    internal interface ICacheConfigurationStorage
	{
		string GetCacheFilePath();

		ICacheConfigurationSerializer GetSerializer();
	}
}
