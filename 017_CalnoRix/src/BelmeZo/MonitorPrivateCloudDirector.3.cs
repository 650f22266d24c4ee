/*
 * Subclass of PrivateCloudDirector that overrides only GetSessionProvider, returning a new
 * MonitorPrivateCloudSessionProvider built from the inherited engine on each call.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;

namespace BelmeZo
{
    public class MonitorPrivateCloudDirector : PrivateCloudDirector
    {
        public MonitorPrivateCloudDirector(paConsoleEngine engine) : base(engine)
        {
        }

        public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
        {
            return new CalnoRix.ZalriVio.SessionProviders.MonitorPrivateCloudSessionProvider(engine);
        }
    }
}
