/*
 * String identifiers for the three common configuration modules: incident triggers, contextual
 * navigation rules and script action rules.
 */
namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
	public class CommonConfigurationModules
	{
		public const string CommonIncidentTriggers = "common-incident-triggers";
		public const string CommonContextualNavigationRules = "common-contextual-navigation-rules";
		public const string CommonScriptActionRules = "common-script-action-rules";
	}
}
