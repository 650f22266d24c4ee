/*
 * Upgrades public configurations below version 7. For each shared script it copies AllowedEntities
 * and AtomicEntity into the long-typed AllowedEntitiesEx and AtomicEntityEx fields, then stamps
 * version 7. The private configuration is never converted.
 */
using ZalriVio.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration.Convertes
{
    public class Version71Converter : ConfigurationVersionConverter
    {
		public Version71Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap) 
            : base(publicConfiguration, privateConfiguration, configurationMap)
		{
		}

		public override bool CanConvert(PublicConfiguration config)
		{
			return config.ConfigurationVersion < 7;
		}

		public override bool CanConvert(PrivateConfigMngr config)
		{
			return false;
		}

		public override string GetDescription()
		{
			return "Converts eEntity type from uint to long\r\nAffected modules: SBA";
		}

		protected override void DoPrivateConversion()
		{
        }

		protected override void DoPublicConversion()
		{
		    ConvertEntityTypes();
            PublicConfiguration.ConfigurationVersion = 7;
		}

		private void ConvertEntityTypes()
		{
			foreach (var sb in PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts.Values)
			{
				// The cast to long widens each value, and the original fields are left as they
				// are.
				sb.SBADescriptor.ExecutionDescriptor.AllowedEntitiesEx = (long)sb.SBADescriptor.ExecutionDescriptor.AllowedEntities;
				sb.SBADescriptor.ExecutionDescriptor.AtomicEntityEx = (long)sb.SBADescriptor.ExecutionDescriptor.AtomicEntity;
			}
		}

	}
}
