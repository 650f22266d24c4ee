/*
 * Implements ICitrixClusterQueryDataProvider with three query methods that each ignore their
 * arguments and return an empty dictionary, so callers get no delivery groups or site ids for any
 * input.
 */
using System.Collections.Generic;



namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs
{
    public class StubCitrixClusterQueryDataProvider : ICitrixClusterQueryDataProvider
    {
        public StubCitrixClusterQueryDataProvider()
        {
        }

        /// <summary>
        /// Each call allocates a fresh Dictionary, so no state carries between calls; the result is
        /// empty even for null or empty name collections, because the argument is never read.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>>
            QueryDeliveryGroupsInfoByName
            (
            IReadOnlyCollection<string> deliveryGroupNames
            )
        {
            return new Dictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>>();
        }

        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByBrokerProperty
            (
            string propertyName,
            IReadOnlyCollection<string> propertyValues
            )
        {
            return new Dictionary<string, IReadOnlyCollection<string>>();
        }

        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByApplicationName
            (
            IReadOnlyCollection<string> applicationNames
            )
        {
            return new Dictionary<string, IReadOnlyCollection<string>>();
        }
    }
}
