/*
 * Binds the shared component-sync logic to public configuration components, with its own stats
 * inspector and logger.
 */
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
	public class CorePublicConfigurationComponentsHelper : CoreBaseConfigurationComponentsHelper<IConfigurationComponent>, ICorePublicConfigurationComponentsHelper
	{
		/// <summary>
		/// The logger name is fixed here rather than taken from the type.
		/// </summary>
		private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CorePublicConfigurationComponentsHelper");

		public CorePublicConfigurationComponentsHelper(ICorePublicConfigurationStatsInspector configurationStatsInspector) : base(configurationStatsInspector)
		{
		}

		protected override ILog Log => _log;
	}
}
