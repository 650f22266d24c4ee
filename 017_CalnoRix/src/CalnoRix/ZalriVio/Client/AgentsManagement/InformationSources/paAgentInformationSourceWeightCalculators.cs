/*
 * Two weight calculators turn a computer snapshot into a number through the base class hook
 * GetEntitiesWeightFromSnapshot. One reads a process total from the first record of the snapshot's
 * extension table named Computers. The other counts the snapshot's process list. Both catch any
 * exception, log it with the snapshot's InstanceId and return MinimumWeight.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    internal class EnumeratorWeightCalculator : BaseWeightCalculator
    {
        /// <summary>
        /// Property looked up on the first Computers record; its value must be a PerfData for a
        /// weight to be read.
        /// </summary>
        private const string totalProcesses = "TotalProcesses";

        public EnumeratorWeightCalculator()
        {
        }

        protected override double GetEntitiesWeightFromSnapshot(ComputerSnapshot snapshot, params string[] entityNames)
        {
            try
            {
                var computersTable =
                    snapshot.ExtentionData.FirstOrDefault(t => t.Name.Equals("Computers"));
                var firstComputer = computersTable?.Records.FirstOrDefault();
                if (firstComputer == null)
                {
                    // A missing table or an empty table falls back to the minimum weight rather
                    // than failing.
                    return MinimumWeight;
                }

                // The 'as' cast gives null both for a missing property and for a value of another
                // type, and both cases end in MinimumWeight.
                var totalProcessesValue = firstComputer.GetPropertyValueOrDefault(totalProcesses) as PerfData;
                if (totalProcessesValue == null)
                {
                    return MinimumWeight;
                }

                int totalProcessesNumber;
                // The TryParse result is ignored, so text that does not parse leaves the number at
                // 0, which the next line turns into MinimumWeight; a current value of 42 gives
                // weight 42, while text such as 12.5 is not an int and also ends as MinimumWeight.
                int.TryParse(totalProcessesValue.fCurrentValue.ToString(), out totalProcessesNumber);
                return totalProcessesNumber == 0 ? MinimumWeight : totalProcessesNumber;
            }
            catch (Exception exc)
            {
                _log.Error("Failed to calculate weight for " + snapshot.InstanceId, exc);
                return MinimumWeight;
            }
        }
    }

    internal class ProcessesNumOfWeightCalculator : BaseWeightCalculator
    {
        public ProcessesNumOfWeightCalculator()
        {
        }

        protected override double GetEntitiesWeightFromSnapshot(ComputerSnapshot snapshot, params string[] entityNames)
        {
            try
            {
                // The weight is the raw count, so 17 processes give weight 17.
                int processesCount = snapshot.Processes.Count;
                if (processesCount == 0)
                {
                    // An empty process list returns -1, not the minimum weight as the catch below
                    // does.
                    return -1;
                }
                return processesCount;
            }
            catch (Exception exc)
            {
                _log.Error("Failed to calculate weight for " + snapshot.InstanceId, exc);
                return MinimumWeight;
            }
        }
    }
}
