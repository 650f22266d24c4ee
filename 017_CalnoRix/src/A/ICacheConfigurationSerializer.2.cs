/*
 * Declares writing cache configuration data to a stream and reading it back from one.
 */
using CalnoRix.ZalriVio.CoreAdapter.Data;
using System.IO;

namespace A
{
    internal partial interface ICacheConfigurationSerializer
	{
		void Serialize(Stream stream, CacheConfigurationData data);

		CacheConfigurationData Deserialize(Stream stream);
	}
}
