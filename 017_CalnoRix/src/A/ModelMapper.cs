using System;

namespace A
{
	/// <summary>
	/// Generic mapping helpers between configuration items and models.
	/// </summary>
	internal static class ModelMapper
	{
		/// <summary>
		/// Convert model to configuration item
		/// </summary>
		/// <typeparam name="T1">Configuration item type</typeparam>
		/// <typeparam name="T2">Model type</typeparam>
		/// <param name="collection">Current configuration</param>
		/// <param name="model">Configuration model</param>
		/// <param name="updateConfigurationItemAction">Map function</param>
		/// <returns>Configuration item that typed T1</returns>
		public static T1 MapToItem<T1,T2>(
			T1 collection,
			T2 model,
			Action<T1, T2> updateConfigurationItemAction)
			where T1 : class, new()
		{
			if (model == null)
			{
				// A null model gives a null item, so the existing configuration item is dropped
				// and not left unchanged.
				return default(T1);
			}

			T1 result = collection ?? new T1();
			updateConfigurationItemAction(result, model);

			return result;
		}

		/// <summary>
		/// Convert proxy settings section to model
		/// </summary>
		/// <param name="section">ProxySettingsConfigElement</param>
		/// <returns>ProxySettingsModel</returns>
		public static ZalriVio.ConfigurationModels.Models.SharedModels.ProxySettingsModel ToModel(
			this CalnoRix.ZalriVio.Client.ProxySettingsConfigElement section)
		{
			// The enum casts map by numeric value, so the configuration and model enums must keep
			// matching underlying values.
			var model = new ZalriVio.ConfigurationModels.Models.SharedModels.ProxySettingsModel(
				section.Key,
				section.ResourceId,
				(ZalriVio.Common.Enums.ProxyType)section.ProxyType,
				section.ProxyAddress,
				section.ProxyPort,
				section.RequiresAuthentication,
				(ZalriVio.Common.Enums.AuthenticationScheme)section.AuthenticationScheme,
				section.CredentialsKey,
				section.UserName,
				section.Domain);

			return model;
		}
	}
}
