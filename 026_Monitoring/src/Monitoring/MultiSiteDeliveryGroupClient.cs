/*
 * Merges delivery groups from several sites into one list behind the same query interface as a
 * single-site client. The constructor calls a caller-supplied factory once per site id and keeps
 * each client it gets. A query then asks every stored client in turn, overwrites each group's
 * SiteId with the key of the client that returned it, and removes duplicate group ids. A site
 * whose client could not be created is skipped without error. A site whose query fails aborts the
 * whole collection.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;

namespace Monitoring
{
    /// <summary>
    /// Client to retrieve Delivery Group information from multiple ObviNex sites.
    /// </summary>
    internal class MultiSiteDeliveryGroupClient: IDeliveryGroupQueries
    {
        private static readonly ILog LOG = LogManager.GetLogger("MultiSiteDeliveryGroupClient");

        /// <summary>
        /// Built once in the constructor and only read afterwards, so the set of sites is fixed for
        /// the lifetime of this object.
        /// </summary>
        private readonly Dictionary<string, IDeliveryGroupQueries> _siteClients;

        public MultiSiteDeliveryGroupClient(
            IReadOnlyCollection<Site> sites,
            Func<string, IDeliveryGroupQueries> createClientAction
        )
        {
            _siteClients = InitializeSiteClients(sites, createClientAction);
        }

        private static Dictionary<string, IDeliveryGroupQueries> InitializeSiteClients(
            IReadOnlyCollection<Site> sites,
            Func<string, IDeliveryGroupQueries> createClientAction
        )
        {
            var siteClients = new Dictionary<string, IDeliveryGroupQueries>();

            // This check is outside the try, so an empty collection only logs a warning, and every
            // later query returns an empty result.
            if (!sites.Any())
            {
                LOG.Warn("No sites provided, delivery group client will return empty results");
                return siteClients;
            }

            try
            {
                foreach (var site in sites)
                {
                    try
                    {
                        // Create delivery group client for this specific site
                        var deliveryGroupClient = createClientAction(site.id);
                        // Indexer assignment means that if a site id appears twice, the later
                        // client replaces the earlier one.
                        siteClients[site.id] = deliveryGroupClient;

                        LOG.Debug($"Created and cached delivery group client for site: {site.id} ({site.displayName})");
                    }
                    catch (Exception ex)
                    {
                        // Don't fail completely if one site fails - log and continue
                        LOG.Error($"Failed to create delivery group client for site {site.id} ({site.displayName})", ex);
                    }
                }

                // Counts only the clients that were created, so this can be lower than the number
                // of sites passed in.
                LOG.Info($"Initialized {siteClients.Count} site clients");

                return siteClients;
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to initialize site clients", ex);
                throw;
            }
        }

        public async Task<IEnumerable<DeliveryGroup>> GetDeliveryGroupsAsync(IHttpCallDecorator callDecorator)
        {
            try
            {
                LOG.Info("Starting multi-site delivery group collection");

                if (_siteClients.Count == 0)
                {
                    LOG.Warn("No site clients available, returning empty delivery group list");
                    return Enumerable.Empty<DeliveryGroup>();
                }

                // Keyed by group id across all sites. A group whose Id is null makes the lookup
                // throw, which ends the collection.
                var deliveryGroupsById = new Dictionary<string, DeliveryGroup>();

                foreach (var kvp in _siteClients)
                {
                    var siteId = kvp.Key;
                    var deliveryGroupClient = kvp.Value;

                    try
                    {
                        // Sites are queried one after another, not in parallel, so total time is
                        // the sum of all site calls.
                        var siteDeliveryGroups = (await deliveryGroupClient.GetDeliveryGroupsAsync(callDecorator)).ToList();
                        
                        // Ensure all delivery groups have the correct site ID set
                        foreach (var deliveryGroup in siteDeliveryGroups)
                        {
                            // This changes the objects the site client returned, so the dictionary
                            // key wins over any SiteId the client set.
                            deliveryGroup.SiteId = siteId;

                            if (deliveryGroupsById.TryGetValue(deliveryGroup.Id, out var existingDeliveryGroup))
                            {
                                LOG.Warn($"Duplicate delivery group ID '{deliveryGroup.Id}' found in site '{siteId}'. Replacing previous entry from site '{existingDeliveryGroup.SiteId}'.");
                            }

                            // When two sites report the same id, the site visited later replaces
                            // the earlier entry, so the result holds one group per id.
                            deliveryGroupsById[deliveryGroup.Id] = deliveryGroup;
                        }

                        LOG.Debug($"Collected {siteDeliveryGroups.Count()} delivery groups from site {siteId}");
                    }
                    catch (Exception ex)
                    {
                        LOG.Error($"Failed to get delivery groups from site {siteId}: {ex.Message}", ex);
                        // Rethrowing here stops the loop, so the groups already gathered from
                        // other sites are discarded and the outer catch logs the same failure
                        // again.
                        throw;
                    }
                }

                var allDeliveryGroups = deliveryGroupsById.Values.ToList();

                LOG.Info($"Successfully collected {allDeliveryGroups.Count} delivery groups from {_siteClients.Count} sites");
                
                return allDeliveryGroups;
            }
            catch (Exception ex)
            {
                LOG.Error($"Failed to collect delivery groups from all sites: {ex.Message}", ex);
                // Callers get the original exception; nothing is returned on failure.
                throw;
            }
        }
    }
}
