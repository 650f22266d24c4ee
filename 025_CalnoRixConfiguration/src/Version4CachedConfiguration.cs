using System.IO;
using CalnoRix.Configuration.Security;
using libSecureStream;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Reads and purges the version 4 cache file, the form the adapter writes through
	/// ConfigurationCacheFile.
	/// </summary>
	public class Version4CachedConfiguration
	{
		public const int CacheVersion = 4;

		/// <summary>
		/// The configuration object of the cache file, or null when there is no file. A file that
		/// fails its hash test throws. The protected data is left for the caller to parse.
		/// </summary>
		public ConfigurationBaseObject LoadConfigurationFile(ref ConfigurationCache cache, ref SyncType type, string path, IDataRenderProvider renderProvider)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			ConfigurationBaseObject result = new A.ConfigurationCacheFile().Load(path);
			cache = new ConfigurationCache(result) { CacheVersion = CacheVersion };
			return result;
		}

		public void PurgeConfigurationFile(string path)
		{
			if (File.Exists(path))
			{
				SecureStream.DeleteFile(path);
			}
		}
	}
}
