/*
 * A configuration version converter. It upgrades public configurations below version 4 by
 * switching agent auto deploy on and stamping version 4. Private configurations are never
 * converted.
 */
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.Configuration.Convertes
{
    public class Version4Converter : ConfigurationVersionConverter
    {
        public Version4Converter(ConfigurationManager manager) : base (manager)
        { }

        public override bool CanConvert(PublicConfiguration config)
        {
            // Versions 0 through 3 qualify. A configuration already at 4 or above is left
            // unchanged.
            return config.ConfigurationVersion < 4;
        }

        public override bool CanConvert(PrivateConfigMngr config)
        {
            return false;
        }

        public override string GetDescription()
        {
            return "Converts Agent Auto Deploy";
        }

        protected override void DoPrivateConversion()
        {
            // no need
        }
        protected override void DoPublicConversion()
        {
            // The agent setting is changed before the version number is raised, so the stamp
            // follows the change it records.
            PublicInitAgentSettings();

            // save change to the updated version 
            PublicConfiguration.ConfigurationVersion = 4;

        }

        void PublicInitAgentSettings()
        {          
            PublicConfiguration.AgentSettings.IsAutoDeploy = true;
        }
    }
}
