using ZalriVio.Horizon.API.Interfaces;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriVio.Horizon.API.Rest
{
	/// <summary>
	/// Extends UrlProvider by overlaying URL definitions read from a version-specific JSON file in
	/// the collector's configured URL folder. Init runs the base initialisation first, then loads
	/// the file and writes each entry into Urls by key. A file entry replaces an existing entry
	/// with the same key and adds any new key.
	/// </summary>
	public class ConfigUrlProvider : UrlProvider
	{
		private const string UrlConfigPrefix = "horizon_urls";
		private static readonly ILog Log = LogManager.GetLogger(typeof(ConfigUrlProvider));


		private readonly IConfigurationProvider configurationProvider;

		public ConfigUrlProvider(IConfigurationProvider configurationProvider)
		{
			this.configurationProvider = configurationProvider;
		}

		public override void Init(Version version)
		{
			// Runs before Update, so the file's entries are applied on top of whatever the base
			// initialisation put into Urls.
			base.Init(version);

			var collectorConfiguration = configurationProvider.GetCollectorConfiguration();

			var urlDictionary = LoadUrlConfigurationData(version, collectorConfiguration.UrlConfigFolder);

			Update(urlDictionary);
		}

		private void Update(Dictionary<string, UrlInfo> dictionary)
		{
			foreach (var pair in dictionary)
				Urls[pair.Key] = pair.Value;
		}

		public Dictionary<string, UrlInfo> LoadUrlConfigurationData(Version version, string folderPath)
		{
			// With no folder configured, nothing is overlaid.
			if (string.IsNullOrEmpty(folderPath))
			{
				return new Dictionary<string, UrlInfo>();
			}

			try
			{
				string urlInfoPath = Path.Combine(folderPath, GetFileName(version));

				if (File.Exists(urlInfoPath))
				{
					using (StreamReader file = new StreamReader(urlInfoPath))
					{
						using (JsonTextReader reader = new JsonTextReader(file))
						{
							var urlsDictionary =
								new JsonSerializer().Deserialize<Dictionary<string, UrlInfo>>(reader);
							if (urlsDictionary != null)
								return urlsDictionary;
						}
					}
				}
			}
			catch (Exception e)
			{
				// The error is logged and not rethrown; execution falls through to an empty
				// dictionary, leaving Urls as the base set it.
				Log.Error($"Unable to read urls from config file {folderPath} version {version}", e);
			}

			return new Dictionary<string, UrlInfo>();
		}

		public string GetFileName(Version version)
		{
			// For version 7.10 this gives "horizon_urls_7_10.config"; build and revision numbers
			// are ignored.
			return $"{UrlConfigPrefix}_{version.Major}_{version.Minor}.config";
		}
	}
}
