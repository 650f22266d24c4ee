/*
 * Declares an installed-software handler that adds no behavior of its own; everything comes from
 * the base worker handler.
 */
using CalnoRix.ZalriVio.Client.Records;
using Tracing = CalnoRix.General.sxTrace;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GetInstalledSoftwareEventHandler : InstalledSoftwareControllerWorkerEventHandler
    {
        public GetInstalledSoftwareEventHandler()
            : base()
        { }
    }
}
