/*
 * Registers the common configuration instance and its three rule components with the service
 * director.
 */
using CalnoRix.Configuration;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using FolderTreeSync;


namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
	public static class CommonConfigurationBootstrapper
	{
		public static void Configure(IServiceDirector director, Client.Interfaces.ICommonConfiguration commonConfiguration)
		{
            // The caller's instance is registered as-is, not built by the director.
            director.SetService(typeof(Client.Interfaces.ICommonConfiguration), commonConfiguration);

            // Each registration exposes one singleton under its own interface and the two shared
            // component interfaces, so the same instance is resolved through any of the three.
            director.SetService<ICommonIncidentTriggersComponent, ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport, IncidentTriggersConfig>(singleton: true);

			director.SetService<ICommonContextualNavigationRulesComponent, ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport, CommonDrilldownRulesComponent>(singleton: true);

			director.SetService<ICommonScriptActionRulesComponent, ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport, CommonDrilldownRulesConfig>(singleton: true);
		}
    }
}
