/*
 * Works out, for a given principal, which sites are visible and which are hidden. It uses the
 * folders that principal may see and the site lists stored in leaf-folder stats. Evaluate reads a
 * cache whose entries expire after five minutes and are produced by InnerEvaluate. InnerEvaluate
 * joins the user's allowed folder paths, the folder records and the stats list from the service
 * chosen by GetFolderStatsService, and GetInvisibleSites then subtracts the result from the site
 * map. The service runs as a single WCF instance that allows concurrent calls, so all callers
 * share one cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.UserLinkageDataStore;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, AddressFilterMode = AddressFilterMode.Any,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SiteLevelPermissionEvaluator : ISiteLevelPermissionEvaluatorService
    {
        private readonly IAllowedFolderPathProvider _allowedFoldersByUserProvider;
        private readonly ICacheWithExpiration<PrincipleContext, SiteLevelPermissionResponse> _cache;
        private readonly IRecordsDB _recordDb;
        private readonly ISiteMap _siteMap;
        private LocalClusterNode _localNode;
        private IIndependentSitesHelper _independentSitesHelper;

        /// <summary>
        /// Only this constructor sets the local node and the independent-sites helper, and
        /// GetFolderStatsService reads both of them.
        /// </summary>
        public SiteLevelPermissionEvaluator(MonitorCluster cluster, IAllowedFolderPathProvider allowedFoldersByUserProvider, IRecordsDB recordDb, ISiteMap siteMap):this()
        {
            _allowedFoldersByUserProvider = allowedFoldersByUserProvider ?? throw new ArgumentNullException(nameof(allowedFoldersByUserProvider));
            _recordDb = recordDb;
            _siteMap = siteMap;
            _localNode = cluster.LocalNode;
            _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
        }

        public SiteLevelPermissionEvaluator(IAllowedFolderPathProvider allowedFoldersByUserProvider, IRecordsDB recordDb, ISiteMap siteMap) : this()
        {
            _allowedFoldersByUserProvider = allowedFoldersByUserProvider ?? throw new ArgumentNullException(nameof(allowedFoldersByUserProvider));
            _recordDb = recordDb;
            _siteMap = siteMap;
        }

        /// <summary>
        /// Both public constructors chain here, so every instance creates its own cache with
        /// InnerEvaluate as the function that produces entries.
        /// </summary>
        private SiteLevelPermissionEvaluator()
        {
           _cache = new RoleBasedPrincipleContextCache<SiteLevelPermissionResponse>(TimeSpan.FromMinutes(5), InnerEvaluate);
        }

        public virtual IPartialFolderStatsProvider GetFolderStatsService()
        {
            // In independent-site mode, only a global aggregator node gets a service, the global
            // aggregation one, and any other node throws. Outside that mode the local folders
            // aggregation service is used. A null service returns null, which InnerEvaluate turns
            // into an error.
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                if(_independentSitesHelper.IsGlobalAggregator)
                {
                    var gfAggrService = _localNode.GetGlobalAggregationService();
                    return gfAggrService?.Proxy;
                }
                else
                {
                    throw new Exception("Global Aggreg service can be accessed only from global aggregator node");
                }
            }
            else
            {
                var foldersAggr = _localNode.GeFoldersAggregationService();
                return foldersAggr?.Proxy;
            }
        }

        public SiteLevelPermissionResponse Evaluate(SiteLevelPermissionRequest request)
        {
            // Only request.User keys the lookup.
            return _cache.GetItem(request.User);
        }

        public SiteLevelPermissionCacheResponse GetCurrentData()
        {
            try
            {
                var visialSitesList = new List<SiteLevelPermissionData>();
                var allItemsList = _cache.GetAllItems();
                // A null snapshot, or any exception while building the list, yields an empty
                // response instead of a fault.
                if (allItemsList == null)
                {
                    return new SiteLevelPermissionCacheResponse();
                }
                foreach (var (key, value) in allItemsList)
                {
                    visialSitesList.Add(new SiteLevelPermissionData()
                    {
                        Request = new SiteLevelPermissionRequest() { User = new PrincipleContext(key) },
                        Response = new SiteLevelPermissionResponse()
                        {
                            Error = value.Error,
                            InvisibleSites = value.InvisibleSites,
                            VisibleSites = value.VisibleSites
                        }
                    });
                }
                return new SiteLevelPermissionCacheResponse() { Cache = visialSitesList };
            }
            catch (System.Exception)
            {
                return new SiteLevelPermissionCacheResponse();                
            }
        }                

        public SiteLevelPermissionResponse InnerEvaluate(PrincipleContext user)
        {
            try
            {
                var response = new SiteLevelPermissionResponse();

                // Paths and folder IDs are compared case-insensitively. Two folder IDs that differ
                // only by case make ToDictionary throw, and that ends up as the response's Error.
                var allowedFolderPaths = _allowedFoldersByUserProvider.GetAllowedFolderPaths(user)
                    .ToHashSet(StringComparer.InvariantCultureIgnoreCase);
                var foldersById = _recordDb.QueryTable<paFolderRecord>("Folders")
                    .ToDictionary(_ => _.ID, _ => _, StringComparer.InvariantCultureIgnoreCase);

                var allowedSites = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                var folderStatsCache = (GetFolderStatsService() ?? throw new ArgumentNullException("IPartialFolderStatsProvider")).GeLeafStatsCache()?.GetList();
                if (folderStatsCache == null)
                {
                    throw new Exception("ILeafFoldersStatsCache must be initialized.");
                }

                // A stat is skipped when it has no site list, when no folder record matches it,
                // when its folder is of type Site, or when its path is outside the user's allowed
                // folders.
                foreach (var folderStat in folderStatsCache)
                {
                    var stat = Convert.ToString(folderStat.GetPropertyValueOrDefault(StatsCols.FolderSites, string.Empty));
                    if (string.IsNullOrEmpty(stat))
                    {
                        continue;
                    }

                    if (!foldersById.TryGetValue(folderStat.RecordId, out var currentFolder))
                    {
                        continue;
                    }

                    // The all-zero GUID record is checked before the type and path checks. If its
                    // folder has machines, its sites are added and the loop stops, so no later
                    // stats are added. Without machines it is skipped.
                    if (folderStat.RecordId == Guid.Empty.ToString())
                    {
                        if (!(currentFolder?.Machines.Count > 0))
                        {
                            continue;
                        }

                        allowedSites.AddMany(SplitMultipleSite(stat));
                        break;
                    }

                    if (currentFolder == null || currentFolder.EntityType == eEntityType.Site)
                    {
                        continue;
                    }

                    if (!allowedFolderPaths.Contains(currentFolder.Path))
                    {
                        continue;
                    }

                    // Sites are ';'-separated, so "A;B" adds A and B. Split keeps empty entries,
                    // so "A;" also adds an empty string.
                    allowedSites.AddMany(SplitMultipleSite(stat));
                }

                // For example, allowed {A, B} with a site map of A, B and C gives visible [A, B]
                // and invisible [C].
                response.InvisibleSites = GetInvisibleSites(allowedSites);
                response.VisibleSites = allowedSites.ToArray();
                return response;
            }
            catch (Exception ex)
            {
                // Any failure returns a response with only Error set, and this is what the cache
                // receives for the user.
                return new SiteLevelPermissionResponse() { Error = ex.Message };
            }
        }

        private string[] SplitMultipleSite(string sites)
        {
            return sites.Split(';');
        }

        public string[] GetInvisibleSites(ICollection<string> allowedSites)
        {
            var invisibleSitesHash = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            var allSitesList = _siteMap.GetSites();
            // Membership uses the passed collection's comparer, so the case-insensitive set from
            // InnerEvaluate matches "a" to "A". The hash set drops duplicate site IDs.
            foreach (var siteName in allSitesList.Select(_ => _.SiteId))
            {
                if (!allowedSites.Contains(siteName))
                {
                    var unused = invisibleSitesHash.Add(siteName);
                }
            }

            return invisibleSitesHash.ToArray();
        }
    }
}
