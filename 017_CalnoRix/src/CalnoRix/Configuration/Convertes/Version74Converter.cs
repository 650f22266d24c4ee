/*
 * Upgrades public configurations below version 8 by copying two private drill-down flags,
 * inverted, into the public VirtualExpertConfiguration, then stamping version 8. The private
 * configuration is read but never converted.
 */
using ZalriVio.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration.Convertes
{
	public class Version74Converter : ConfigurationVersionConverter
	{
		public Version74Converter (IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap) 
			: base(publicConfiguration, privateConfiguration, configurationMap )
		{
		}

		public override bool CanConvert(PublicConfiguration config)
		{
			return config.ConfigurationVersion < 8;
		}

		public override bool CanConvert(PrivateConfigMngr config)
		{
			return false;
		}

		public override string GetDescription()
		{
			return "Converts Contextual Navigation settings from private to public";
		}

		protected override void DoPrivateConversion()
		{
		}

		protected override void DoPublicConversion()
		{
			ConvertContextualNavigationSettings();
			PublicConfiguration.ConfigurationVersion = 8;
		}

		private void ConvertContextualNavigationSettings()
		{
			var vxSettings = PublicConfiguration.VirtualExpertConfiguration;
			// The flags are negated: for example, DisableSuggestedDrillDowns true gives
			// EnableVirtualExpert false, and UseDefaultDrillDownSettings true gives
			// EnableContextualNavigation false.
			vxSettings.EnableVirtualExpert = !PrivateConfiguration.DisableSuggestedDrillDowns;
			vxSettings.EnableContextualNavigation = !PrivateConfiguration.UseDefaultDrillDownSettings;
		}
	}
}
