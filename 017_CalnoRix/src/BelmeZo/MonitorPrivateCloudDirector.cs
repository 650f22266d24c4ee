/*
 * Cloud director for private cloud whose session provider is a MonitorPrivateCloudSessionProvider
 * built over the inherited engine field; each call creates a new provider.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;

namespace BelmeZo
{
    using CalnoRix.ZalriVio.SessionProviders;

    public class MonitorPrivateCloudDirector : PrivateCloudDirector
	{
		public MonitorPrivateCloudDirector(paConsoleEngine engine) : base(engine)
		{ 
		}

		public override IZalriVioSessionProvider GetSessionProvider()
		{
			IZalriVioSessionProvider ret = null;
			ret = new MonitorPrivateCloudSessionProvider(engine);

			return ret;
		}
	}
}
