/*
 * Declares three batch lookups against cluster data. Each takes a collection of names or values
 * and returns a read-only dictionary keyed by string whose values are collections, so one call can
 * cover many inputs.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs
{
    public interface ICitrixClusterQueryDataProvider
    {
        IReadOnlyDictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>> QueryDeliveryGroupsInfoByName(IReadOnlyCollection<string> deliveryGroupNames);
        IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByBrokerProperty(string propertyName, IReadOnlyCollection<string> propertyValues);
        IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByApplicationName(IReadOnlyCollection<string> applicationNames);
    }
}
