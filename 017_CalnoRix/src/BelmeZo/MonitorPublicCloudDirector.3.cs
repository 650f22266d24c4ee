/*
 * Subclass of PublicCloudDirector that overrides only GetSessionProvider, creating a fresh
 * MonitorPublicCloudSessionProvider from the inherited engine every time it is called.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;

namespace BelmeZo
{
    public class MonitorPublicCloudDirector : PublicCloudDirector
    {
        public MonitorPublicCloudDirector(paConsoleEngine engine) : base(engine)
        {
        }

        public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
        {
            return new MonitorPublicCloudSessionProvider(this.engine);
        }
    }
}
