/*
 * Computes a snapshot's weight as the total record count of its extension data entries whose names
 * match the requested entity names; missing data adds nothing, and any failure logs an error and
 * yields the base class minimum weight.
 */
using CalnoRix.ZalriVio.Communication.Data;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class SumWeightCalculator : BaseWeightCalculator
    {
        public SumWeightCalculator()
        {
        }

        public SumWeightCalculator(params string[] entities) : base(entities)
        {
        }

        protected override double GetEntitiesWeightFromSnapshot(ComputerSnapshot snapshot,
            params string[] entityNames)
        {
            var sum = 0;
            
            try
            {
                foreach (var entityName in entityNames)
                {
                    // Names are compared with ordinal, case-sensitive Equals, and only the first
                    // matching entry is counted.
                    var result =
                        snapshot.ExtentionData?.FirstOrDefault(x => x.Name.Equals(entityName));
                    
                    if (result?.Records != null) sum += result.Records.Count;
                }
            }
            catch (Exception e)
            {
                BaseWeightCalculator._log.Error("Failed to calculate weight for " + snapshot.InstanceId, e);

                return MinimumWeight;
            }

            return sum;
        }
       }
}
