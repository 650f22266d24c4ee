using log4net;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// This class get a machine snapshot and calculate its weight for the purpose of load balancing.
    /// The calculation could be based on processes, services or any other machine properties.
    /// </summary>
    public class MachineWeightCalculator : BaseWeightCalculator
    {
        public MachineWeightCalculator()
        {
        }

        /// <summary>
        /// Calculate the weight of a machine based on its processes
        /// </summary>
        /// <param name="snapshot">Snapshot that include the processes</param>
        /// <param name="entityNames">The names of the entities that the weight should base upon (not in use here)</param>
        /// <returns></returns>
        protected override double GetEntitiesWeightFromSnapshot(ComputerSnapshot snapshot, params string[] entityNames)
        {
            try
            {
                // The weight is the process count, so a machine running 40 processes weighs 40.
                int res = snapshot.Processes.Count;
                // An empty process list is taken as an invalid snapshot and yields -1 rather than
                // a weight of zero.
                if (res == 0)
                    return -1; //means it's no valid snapshot

                return res;

            }
            catch (Exception ex)
            {
                // Any failure while reading the snapshot is logged and the machine falls back to
                // MinimumWeight instead of throwing.
                _log.Error("Failed to calculate weight for " + snapshot.InstanceId, ex);
                return MinimumWeight;
            }

        }
    }
}
