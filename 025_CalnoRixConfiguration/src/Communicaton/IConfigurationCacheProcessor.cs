/*
 * Loads and saves the per-controller configuration data list to a named file, so the cache can be
 * read back in the same shape.
 */
using CalnoRix.Configuration.Communicaton.Models;
using System.Collections.Generic;

namespace CalnoRix.Configuration.Communicaton
{
	public interface IConfigurationCacheProcessor
	{
		List<ConfigurationControllerData> LoadConfigurationFromFile(string fileName);
		void SaveConfigurationToFile(string fileName, List<ConfigurationControllerData> data);
	}
}
