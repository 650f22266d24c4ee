/*
 * Adds no behavior of its own; it inherits everything unchanged from
 * InstalledSoftwareControllerWorkerEventHandler.
 */
using CalnoRix.General;
using Dashboards.Shared.Interfaces;
using paCommon.Core.InventoryController;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GetInstalledSoftwareEventHandler : InstalledSoftwareControllerWorkerEventHandler
    {
        public GetInstalledSoftwareEventHandler() : base()
        {
        }
    }
}
