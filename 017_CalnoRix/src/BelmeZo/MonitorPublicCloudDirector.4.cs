/*
 * Public cloud director whose only change from its base is GetSessionProvider, which builds a new
 * MonitorPublicCloudSessionProvider over the base engine on each call.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.SessionProviders;

namespace BelmeZo
{
	public class MonitorPublicCloudDirector : CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.PublicCloudDirector
	{
		public MonitorPublicCloudDirector(CalnoRix.ZalriVio.Client.paConsoleEngine engine) : base(engine)
		{
		}

		public override IZalriVioSessionProvider GetSessionProvider()
		{
			return new CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.MonitorPublicCloudSessionProvider(this.engine);
		}
	}
}
