/*
 * Wraps an AggMap built from a folders table schema and a stats schema, and exposes its
 * expressions, reduce-by-key methods and field checks. It also reads performance data from a
 * record and swaps it for PerfData.NA when the record's AzureCurrenciesInUse value contains a
 * semicolon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.Common.Functional;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class AggMapAccessor
    {
        private AggMap aggMap;

        private ZalriVioTableSchema tableSchema;

        public AggMapAccessor(ZalriVioTableSchema foldersTable, ZalriVioTableSchema statsSchema)
        {
            // The map is assigned before the two setup calls, so they run with it already built.
            aggMap = new AggMap(foldersTable, statsSchema);
            InitializeReduceByKeyMethods();
            RegisterExpressions();
        }

        public AggMap Map => aggMap;

        /// <summary>
        /// The null-conditional gives null rather than throwing if aggMap is null, but the field
        /// checks below do not guard this way.
        /// </summary>
        public Dictionary<string, Func<ZalriVioRecordData, object>> Expressions => aggMap?.Expressions;

        public Dictionary<string, AggMethod> ReduceByKeyMethods => aggMap?.ReduceByKeyMethods;


        public bool IsIdentityField(string fieldName) => aggMap.IsIdentityField(fieldName);

        public bool ShouldExpandToParent(string fieldName) => aggMap.ShouldExpandToParent(fieldName);

        private PerfData GetPerfData(ZalriVioRecordData data, string perfFieldPrefix)
        {
            var perfData = data.Perf(perfFieldPrefix);

            var azureCurrenciesInUse = data.GetPropertyValueOrDefault("AzureCurrenciesInUse", null) as string;

            if (!string.IsNullOrWhiteSpace(azureCurrenciesInUse))
            {
                // A value like "A;B" yields PerfData.NA, while "A", null or blank keeps the data
                // read by prefix.
                if (azureCurrenciesInUse.Contains(";"))
                {
                    perfData = PerfData.NA;
                }
            }

            return perfData;
        }
    }
}
