/*
 * Converts CacheConfigurationData to and from a caller-supplied Stream, in both directions.
 */
using System.IO;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace paClient.Core.Infrastructure
{
	internal interface ICacheConfigurationSerializer
	{
		void Serialize(Stream stream, CacheConfigurationData data);
		CacheConfigurationData Deserialize(Stream stream);
	}
}
