/*
 * Overrides GetSessionProvider of the PublicCloudDirector base so each call returns a new
 * MonitorPublicCloudSessionProvider built from the engine the base holds, not a reused instance.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.SessionProviders;

namespace BelmeZo
{
    public class MonitorPublicCloudDirector : PublicCloudDirector
    {
        public MonitorPublicCloudDirector(paConsoleEngine engine)
            : base(engine)
        { }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            return new MonitorPublicCloudSessionProvider(engine);
        }
    }
}
