/*
 * Binds the shared component-sync logic to common configuration components, with its own stats
 * inspector and logger.
 */
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
	public class CoreCommonConfigurationComponentsHelper : CoreBaseConfigurationComponentsHelper<ICommonConfigurationComponent>, ICoreCommonConfigurationComponentsHelper
	{
		/// <summary>
		/// The logger name is fixed here rather than taken from the type.
		/// </summary>
		private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CoreCommonConfigurationComponentsHelper");

		public CoreCommonConfigurationComponentsHelper(ICoreCommonConfigurationStatsInspector configurationStatsInspector) : base(configurationStatsInspector)
		{
		}

		protected override ILog Log => _log;
	}
}
