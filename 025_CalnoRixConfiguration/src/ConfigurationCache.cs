using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The configuration object as the adapter writes it to, and reads it back from, an XML cache
	/// file.
	/// </summary>
	[Serializable]
	public class ConfigurationCache
	{
		public ConfigurationCache()
		{
		}

		public ConfigurationCache(ConfigurationBaseObject configurationObject)
		{
			ConigurationObject = configurationObject;
		}

		/// <summary>
		/// The version of the adapter's cache format that wrote this file.
		/// </summary>
		public int CacheVersion { get; set; }

		public ConfigurationBaseObject ConigurationObject { get; set; }

		public ConfigurationBaseObject GetConigurationObject()
		{
			return ConigurationObject;
		}
	}
}
