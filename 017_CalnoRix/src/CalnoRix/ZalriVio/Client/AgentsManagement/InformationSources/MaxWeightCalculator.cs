/*
 * Computes a snapshot's weight as the largest record count among the named extension tables, and
 * falls back to the base class's minimum weight when the calculation throws.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MaxWeightCalculator : BaseWeightCalculator
    {
        public MaxWeightCalculator()
        {
        }

        public MaxWeightCalculator(params string[] entities) : base(entities)
        {
        }

        protected override double GetEntitiesWeightFromSnapshot(Communication.Data.ComputerSnapshot snapshot, params string[] entityNames)
        {
            try
            {
                var tables = new List<int>();
                foreach (var item in entityNames)
                {
                    string name = item;
                    // Table names are compared case-sensitively and only the first match per name
                    // counts; a null extension list, a missing table or a table with null records
                    // adds nothing.
                    var table = snapshot.ExtentionData?.FirstOrDefault(cc => cc.Name.Equals(name));
                    if (table?.Records != null)
                    {
                        tables.Add(table.Records.Count);
                    }
                }

                // Example: matching tables with 3 and 7 records give 7; no matching tables give 0.
                return tables.Count == 0 ? 0 : tables.Max();
            }
            catch (Exception ex)
            {
                _log.Error($"Failed to calculate weight for {snapshot.InstanceId}", ex);
                return MinimumWeight;
            }


        }
    }
}
