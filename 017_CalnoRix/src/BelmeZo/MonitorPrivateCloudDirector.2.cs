/*
 * Overrides GetSessionProvider so every call returns a new MonitorPrivateCloudSessionProvider
 * built from the engine held by the PrivateCloudDirector base.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.SessionProviders;

namespace BelmeZo
{
    public class MonitorPrivateCloudDirector : PrivateCloudDirector
    {
        public MonitorPrivateCloudDirector(paConsoleEngine engine)
            : base(engine)
        { }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            return new MonitorPrivateCloudSessionProvider(engine);
        }
    }
}
