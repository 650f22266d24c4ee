/*
 * Weighs a Linux machine by its total process count. The count is read from the first record of
 * the "Computers" table in a snapshot's extension data. A missing value, a zero or unparsable
 * count, or any exception falls back to MinimumWeight.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;
    using System.Linq;

    using CalnoRix.ZalriVio.Performance;

    /// <summary>
    /// Weight calculator that is geared towards the LINUX machines
    /// </summary>
    /// <seealso cref="BaseWeightCalculator" />
    public class LinuxMachineWeightCalculator : BaseWeightCalculator
    {
        private const string nameOfTotalProcesses = "TotalProcesses";

        public LinuxMachineWeightCalculator()
        { }

        protected override double GetEntitiesWeightFromSnapshot(Communication.Data.ComputerSnapshot snapshot,
            params string[] entityNames)
        {
            try
            {
                // Processes overall count
                var perfData = snapshot.ExtentionData
                    .FirstOrDefault(tableData => tableData.Name.Equals("Computers"))?.Records
                    ?.FirstOrDefault()?.GetPropertyValueOrDefault(nameOfTotalProcesses, null) as PerfData;

                // Null when the table, its first record or the property is missing, or when the
                // property is not a PerfData.
                if (perfData == null)
                    return MinimumWeight;

                // The value goes through its text form, so "57" gives 57, while a fractional text
                // such as "12.5" fails to parse, leaves 0 and yields MinimumWeight.
                int.TryParse(perfData.fCurrentValue.ToString(), out var processCount);
                return processCount == 0 ? MinimumWeight : processCount;
            }
            catch (Exception e)
            {
                _log.Error($"Failed to calculate weight for {snapshot.InstanceId}", e);
                return MinimumWeight;
            }
        }
    }
}
