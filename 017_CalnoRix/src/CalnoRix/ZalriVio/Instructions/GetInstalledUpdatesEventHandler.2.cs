/*
 * Declares an installed-updates handler whose body holds only a parameterless constructor, so its
 * whole behavior is inherited unchanged from the installed-software worker handler base.
 */
using CalnoRix.Configuration.Lib.Caching;
using CalnoRix.Configuration.Lib.Translators.EngineConfigTranslator;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using Tracing = CalnoRix.General.sxTrace;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GetInstalledUpdatesEventHandler : InstalledSoftwareControllerWorkerEventHandler
    {
        public GetInstalledUpdatesEventHandler()
            : base()
        { }
    }
}
