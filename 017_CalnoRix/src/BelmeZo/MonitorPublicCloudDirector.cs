/*
 * Cloud director for public cloud that returns a new MonitorPublicCloudSessionProvider on each
 * GetSessionProvider call, built over the engine field inherited from PublicCloudDirector.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.SessionProviders;

namespace BelmeZo
{
	using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;

	public class MonitorPublicCloudDirector : PublicCloudDirector
	{
		public MonitorPublicCloudDirector(paConsoleEngine engine) : base(engine)
		{ }

		public override IZalriVioSessionProvider GetSessionProvider()
		{
			IZalriVioSessionProvider ret = null;
			ret =	new MonitorPublicCloudSessionProvider(engine);
			return ret;
		}
	}
}
