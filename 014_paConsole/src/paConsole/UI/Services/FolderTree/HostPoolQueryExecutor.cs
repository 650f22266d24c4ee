/*
 * Reads every record of the AvdHostPools resource from the records database and yields the names
 * of those records that belong to the given subscription, each wrapped as an AzureRegion. The
 * subscription match ignores case. Records whose name is missing or empty are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace paConsole.UI.Services.FolderTree
{
    class HostPoolQueryExecutor : IHostPoolQueryExecutor
    {
        private readonly IRecordsDB _database;

        public HostPoolQueryExecutor(IRecordsDB database)
        {
            _database = database ?? throw new ArgumentNullException(nameof(database));
        }

        public IEnumerable<AzureRegion> GetHostPools(string subscriptionName)
        {
            ResourceDescriptor descriptor = new ResourceDescriptor
            {
                ResourceName = "AvdHostPools",
                QueryType = RecordsDBQueryType.Records,
            };

            // Because the method is an iterator, the query runs and is buffered when enumeration
            // starts, not when GetHostPools is called.
            List<paRecord> records = _database.Query(descriptor).OfType<paRecord>().ToList();

            foreach (paRecord record in records)
            {
                string subscription = GetPropertyValue(record.Properties, "AzSubscription");
                string name = GetPropertyValue(record.Properties, "Name");

                if (string.Equals(subscription, subscriptionName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(name))
                {
                    yield return new AzureRegion(name);
                }
            }
        }

        private static string GetPropertyValue(RecordPropertyCollection properties, string key)
        {
            if (!properties.ContainsKey(key))
            {
                return null;
            }

            // A missing key and a null value both come back as null, which the caller's checks
            // treat as no match or no name.
            return properties[key].Value?.ToString();
        }
    }
}
