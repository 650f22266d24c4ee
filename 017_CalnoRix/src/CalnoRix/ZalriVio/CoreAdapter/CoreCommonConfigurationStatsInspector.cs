/*
 * Two concrete stats inspectors that differ only in the stat model they name. Both sit in the
 * "behaviors" module, one named "CoreCommonConfiguration", the other "CoreConfiguration". Each
 * getter returns a fresh ModelBuilder on every read, and the base class reads it once in Activate.
 */
namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class CoreCommonConfigurationStatsInspector : CoreBaseConfigurationStatsInspector, Interfaces.ICoreCommonConfigurationStatsInspector
    {
        protected override Stats.ModelBuilder<CoreConfigurationStat> ModelBuilder
        {
            get
            {
                return new Stats.ModelBuilder<CoreConfigurationStat>()
                    .Module("behaviors")
                    .Name("CoreCommonConfiguration");
            }
        }
    }

    public class CorePublicConfigurationStatsInspector : CoreBaseConfigurationStatsInspector, Interfaces.ICorePublicConfigurationStatsInspector
    {
        protected override Stats.ModelBuilder<CoreConfigurationStat> ModelBuilder
        {
            get
            {
                return new Stats.ModelBuilder<CoreConfigurationStat>()
                    .Module("behaviors")
                    .Name("CoreConfiguration");
            }     
        }
    }
}
