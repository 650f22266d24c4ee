using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Linq;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Calculates and updates record weights based on snapshot data.
    /// </summary>
    public abstract class BaseWeightCalculator : IBaseWeightCalculator
    {
        public const double SignificanceMargin = 0.15;
        protected string[] entityNames;
        private readonly IMonitorWeightServiceManager _monitorWeightServiceManagerService;

        protected static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The factor by which the weight taken from the snapshot is divided to get the record weight.
        /// </summary>
        public double recordWeightFactor = 80d;
        internal readonly double MinimumWeight = 0.2;

        protected abstract double GetEntitiesWeightFromSnapshot(ComputerSnapshot snapshot, params string[] entityNames);

        protected BaseWeightCalculator()
        {
            // Resolved once at construction, so a service registered after this point is not seen.
            _monitorWeightServiceManagerService = ServiceDirector.GetService<IMonitorWeightServiceManager>();
        }

        protected BaseWeightCalculator(params string[] entityNames) : this()
        {
            // Copies the names so that later changes to the caller's array do not alter the
            // entities this calculator reads.
            this.entityNames = entityNames.ToArray();
        }

        /// <summary>
        /// calculates snapshot record weight based on the entity names provided
        /// </summary>
        public double GetSnapshotRecordWeight(ComputerSnapshot snapshot, params string[] entityNames)
        {
            // Unlike CalculatePreferredWeight, only an exact zero is replaced by MinimumWeight
            // here. A small positive sum such as 8 still yields 0.1.
            var weightFromSnapshot = GetEntitiesWeightFromSnapshot(snapshot, entityNames);
            if (weightFromSnapshot == 0)
            {
                return MinimumWeight;
            }
            return CalculateRecordPreferredWeight(weightFromSnapshot);
        }

        private double CalculateRecordPreferredWeight(double extensionsWeightSum)
        {
            // Rounded to two decimals, so a sum below 0.4 with the default factor of 80 rounds to
            // 0.
            return Math.Round(extensionsWeightSum / recordWeightFactor, 2);
        }

        /// <summary>
        /// Updates the record weight value based on the provided snapshot.
        /// </summary>
        public void UpdateRecordWeight(IExtensionConnectionRecord record, ComputerSnapshot snapshot)
        {
            if (record is paRepositoryRecord repositoryRecord)
            {
                // The service receives the new weight on every snapshot, before the significance
                // check that the record update applies.
                var preferredWeight = CalculatePreferredWeight(snapshot);
                // The null-conditional lets this step be skipped when no service was registered.
                // The machine path further down dereferences the same field directly.
                _monitorWeightServiceManagerService?.UpdateAgentExtensionSnapShot(record, preferredWeight);
                UpdateRecordWeight(repositoryRecord, snapshot);
            }
        }

        /// <summary>
        /// Updates the record weight value based on the provided snapshot.
        /// </summary>
        public void UpdateRecordWeight(paRepositoryRecord record, ComputerSnapshot snapshot)
        {
            var preferredWeight = CalculatePreferredWeight(snapshot);
            // The current weight comes from the tree item configuration, so it reflects the last
            // applied update rather than the last snapshot.
            var agentPreferredWeight = record.TreeItemConfiguration.GetWeight();

            if (!IsSignificantWeightChange(preferredWeight, agentPreferredWeight))
            {
                return;
            }

            // Add records that are not computers to UI updating queue
            if (!(record is paMachineRecord machineRecord))
            {
                // The lambda captures preferredWeight, and the dispatcher applies it later to the
                // tree item.
                TreeItemUpdateDispatcher.Instance.QueueUpdate<cuTreeItem>(record.TreeItemConfiguration, (cuTreeItem item) => { item.PreferredWeight = preferredWeight; });
                return;
            }

            // Send the computers through the configuration change manager
            _monitorWeightServiceManagerService.GetConfigurationChangeManager().AddChangeRequest(new AgentWeightConfigurationRequest
            {
                Machine = machineRecord,
                Id = record.ID,
                PreferredWeight = preferredWeight
            });
        }

        /// <summary>
        /// Converts the summed entity weight to a record weight and never returns less than
        /// MinimumWeight. For example, 40 / 80 gives 0.5, while 8 / 80 gives 0.1, which is raised
        /// to 0.2.
        /// </summary>
        private double CalculatePreferredWeight(ComputerSnapshot snapshot)
        {
            double snapshotWeight = Math.Round(GetEntitiesWeightFromSnapshot(snapshot, entityNames) / recordWeightFactor, 2);
            return Math.Max(snapshotWeight, MinimumWeight);
        }

        /// <summary>
        /// Returns true when the change exceeds 15% of the existing weight, since dividing the
        /// difference by 0.15 and comparing it with the old value is the same as comparing the
        /// difference with 0.15 × old. For example, with an old weight of 1.0, a new weight of 1.2
        /// gives 0.2 / 0.15 = 1.33 &gt; 1 and counts, while 1.1 gives 0.67 and is ignored.
        /// </summary>
        private static bool IsSignificantWeightChange(double updatedRecordWeight, double existingRecordWeight)
        {
            // A new weight of zero or below is never applied. The callers here clamp to
            // MinimumWeight first, so this only guards other inputs.
            if (updatedRecordWeight <= 0)
            {
                return false;
            }

            var weightDifference = Math.Abs(existingRecordWeight - updatedRecordWeight);
            // Edge case of recent preferredWeight being 0, but updatedRecordWeight is > 0; skip significance calculation as just better to update anyway
            return existingRecordWeight == 0 || (weightDifference / SignificanceMargin) > existingRecordWeight;
        }
    }
}
