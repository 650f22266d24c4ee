/*
 * Collects catalog descriptors from several sites by keeping one catalog client per site id and
 * merging what they return into a single list keyed by catalog UUID. The constructor builds the
 * per-site clients once, through a factory supplied by the caller. A site whose client cannot be
 * created is logged and left out, so later calls quietly skip it. GetCatalogAsync then asks each
 * stored client in turn, awaiting one before starting the next. A failure from any one site is
 * rethrown, so the whole call fails rather than returning a partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;

namespace Monitoring
{
    /// <summary>
    /// Wrapper client that aggregates catalog data from multiple sites.
    /// Wraps one single-site catalog client per site.
    /// </summary>
    internal class MultiSiteCatalogClient : ICatalogClient
    {
        private static readonly ILog logger = LogManager.GetLogger("MultiSiteCatalogClient");

        /// <summary>
        /// Keyed by site id, so if the input repeats an id, only the last client created for it is
        /// kept.
        /// </summary>
        private readonly Dictionary<string, ICatalogClient> siteClients;

        public MultiSiteCatalogClient(
            List<Site> sites,
            System.Func<string, ICatalogClient> createClientFunc)
        {
            siteClients = InitializeSiteClients(sites, createClientFunc);
        }

        private static Dictionary<string, ICatalogClient> InitializeSiteClients(
            IReadOnlyCollection<Site> sites,
            System.Func<string, ICatalogClient> createClientFunc)
        {
            var clients = new Dictionary<string, ICatalogClient>();

            // With no sites the dictionary stays empty, and GetCatalogAsync then returns an empty
            // result instead of an error.
            if (!sites.Any())
            {
                logger.Warn("No sites provided, catalog client will return empty results");
                return clients;
            }

            try
            {
                foreach (var site in sites)
                {
                    try
                    {
                        // Indexer assignment rather than Add, so a repeated site id replaces the
                        // earlier client instead of throwing.
                        clients[site.id] = createClientFunc(site.id);
                        logger.Debug($"Created and cached catalog client for site: {site.id} ({site.displayName})");
                    }
                    catch (Exception exception)
                    {
                        // Swallowed per site so the remaining sites still get clients; the failed
                        // site simply has no entry.
                        logger.Error($"Failed to create catalog client for site {site.id} ({site.displayName})", exception);
                    }
                }

                logger.Info($"Initialized {clients.Count} site clients");
                return clients;
            }
            catch (Exception exception)
            {
                logger.Error("Failed to initialize site clients", exception);
                throw;
            }
        }

        public async Task<IEnumerable<CatalogDescriptor>> GetCatalogAsync(IHttpCallDecorator decorator)
        {
            try
            {
                logger.Info("Starting multi-site catalog collection");

                if (siteClients.Count == 0)
                {
                    logger.Warn("No site clients available, returning empty catalog list");
                    return Enumerable.Empty<CatalogDescriptor>();
                }

                // Merging by UUID collapses duplicates: if sites A and B both report UUID X, the
                // descriptor from whichever site is read later is the one kept.
                var allCatalogs = new Dictionary<string, CatalogDescriptor>();

                foreach (KeyValuePair<string, ICatalogClient> kvp in siteClients)
                {
                    var siteId = kvp.Key;
                    var siteClient = kvp.Value;

                    try
                    {
                        // Materialised once, because the single-site client returns a lazy Select,
                        // and both the merge loop and the count below would otherwise enumerate
                        // it.
                        var catalogs = (await siteClient.GetCatalogAsync(decorator)).ToList();

                        foreach (var catalog in catalogs)
                        {
                            if (allCatalogs.ContainsKey(catalog.UUID))
                            {
                                logger.Warn($"Duplicate catalog UUID '{catalog.UUID}' found in site '{siteId}'. Replacing previous entry.");
                            }
                            allCatalogs[catalog.UUID] = catalog;
                        }

                        logger.Debug($"Collected {catalogs.Count} catalogs from site {siteId}");
                    }
                    catch (Exception exception)
                    {
                        logger.Error($"Failed to get catalogs from site {siteId}", exception);
                        // Rethrowing here stops the loop, so catalogs already gathered from
                        // earlier sites are discarded.
                        throw;
                    }
                }

                var uniqueCatalogs = allCatalogs.Values.ToList();
                logger.Info($"Successfully collected {uniqueCatalogs.Count} catalogs from {siteClients.Count} sites");
                return uniqueCatalogs;
            }
            catch (Exception exception)
            {
                logger.Error("Failed to collect catalogs from all sites", exception);
                throw;
            }
        }
    }
}
