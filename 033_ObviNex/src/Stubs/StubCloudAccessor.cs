/*
 * Stub accessor that implements the accessor, collection-tracker and management-action interfaces.
 * This part only stores BreakdownSettings and UnassignedMachinesDesktopGroupId as plain values and
 * declares the collection events.
 */
using System;
using Entities = ObviNex.API.Model;
using ObviNex.API.Settings;
using ObviNex.API;

namespace Stubs
{
    internal partial class StubCloudAccessor : ObviNex.API.Services.IObviNexAccessor, ObviNex.API.Services.IObviNexCollectionTracker, ObviNex.API.Services.IObviNexManagementActionProvider
    {
        private string unassignedMachinesDesktopGroupId;
        private ObviNex.API.Settings.BreakdownSettings breakdownSettings;

        public ObviNex.API.Settings.BreakdownSettings BreakdownSettings
        {
            get
            {
                return breakdownSettings;
            }
            set
            {
                breakdownSettings = value;
            }
        }

        public string UnassignedMachinesDesktopGroupId
        {
            get
            {
                return unassignedMachinesDesktopGroupId;
            }
            set
            {
                unassignedMachinesDesktopGroupId = value;
            }
        }

        /// <summary>
        /// Each read builds a new MonitorDataQueryURLFactory, so callers never share one instance
        /// between reads.
        /// </summary>
        public WelteRel.API.Services.MonitorDataQueryURLFactory MonitorQueryUrlFactory => new WelteRel.API.Services.MonitorDataQueryURLFactory();

        /// <summary>
        /// Handlers receive the sender and either the collected snapshot or the exception that
        /// ended collection.
        /// </summary>
        public event Action<object, ObviNexSnapshot> SnapshotCollected;
        public event Action<object, Exception> DataCollectionAborted;
    }
}
