/*
 * Stream-based contract: one method takes CacheConfigurationData, the other returns it.
 */
using System.IO;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace A
{
	internal interface SNN
	{
		void M(Stream stream, CacheConfigurationData data);
		CacheConfigurationData N(Stream stream);
	}
}
