/*
 * Turns batches of Azure responses from a workers manager into new, updated and removed item
 * notifications, and enriches each item from shared caches before publishing it. The constructor
 * subscribes to the manager's refresh, error and parent-not-found events. Each refresh is handled
 * under one lock. It marks items in an ItemsRepository, sweeps unmarked ones per type and scope,
 * re-feeds resources named by cost lines, and then raises ItemsReceived and
 * QueryStatisticsReceived. SKU details, network statistics, managed disks, network interfaces and
 * locations go into caches as they arrive, so items processed after them can look them up.
 * Separately, blocking wrappers forward power and drain-mode actions to the management service,
 * and the Get methods return only entries seen by every access token.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Sku;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;
using AzureCloud.API.Services;
using AzureCloud.API.Settings;
using AzureCloud.API.Settings.Avd.Models;
using AzureCloud.API.Utils;
using log4net;
using System.IO;
using System.Linq;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.ManagedDisks;
using AzureCloud.API.Models.Tenant;
using System.Diagnostics;
using VirtualMachine = AzureCloud.API.Models.VirtualMachines.VirtualMachine;
using Properties = AzureCloud.API.Models.VirtualMachines.Properties;

namespace App
{
    /// <summary>
    /// Owns the polling flag, the current token source and the item repository. Refresh batches and
    /// parent removals both run under _refreshingLockObject, so the repository is never changed by
    /// two of them at once.
    /// </summary>
    internal sealed class PollingCloudAccessor : ICloudAccessor, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Created anew on each start and cancelled by Stop, but disposed only in Dispose.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private readonly ISkuDetailsDataCache _skuDetailsDataCacheManager;
        private readonly IWorkersManager _workersManager;
        private readonly IAzureManagementActionsApiService _managementService;
        private readonly IAzureResourceFetcher _azureService;
        private readonly ICostFormatter _costsManager;
        /// <summary>
        /// Read once in the constructor. Any response in a batch that took longer than this raises
        /// one warning after the batch is published.
        /// </summary>
        private readonly TimeSpan _receiveTimeoutNotificationInterval;
        private readonly ISettingsAccessor _settingsAccessor;
        private readonly INetworkCostCache _resourceNetworkCostsStore;
        private readonly INetworkInterfaceHandler _networkInterfacesManager;
        private readonly ILocationService _locationsManager;
        /// <summary>
        /// Makes repeated Start or Stop calls return at once. It is set only after the workers
        /// start and is cleared at the end of Stop.
        /// </summary>
        private bool _polling;
        /// <summary>
        /// Tells new items from known ones through TryAddItem and keeps the marks used to find
        /// items missing from the latest listing. It also serves the managed disk and cost-update
        /// lookups used during enrichment.
        /// </summary>
        private readonly ItemsRepository _itemsRepository = new ItemsRepository();

        private readonly IRequestCounter _requestCounter;
        private readonly IAccessTokenBalancer _accessTokenBalancer;
        /// <summary>
        /// Serializes WorkersManagerItemsRefreshed and WorkersManagerParentItemNotFound, so one
        /// batch's mark, sweep and publish steps are never interleaved with another change.
        /// </summary>
        private readonly object _refreshingLockObject = new object();

        public AvdSettings AvdSettings => _settingsAccessor.AvdSettings;

        /// <summary>Gets the request counter.</summary>
        public IRequestCounter RequestCounter => _requestCounter;

        public IAccessTokenBalancer AccessTokenBalancer => _accessTokenBalancer;

        public AzureQueryResultItem StartAzureMachine(string machineId)
        {
            // .Result blocks the caller until the management call finishes. A failure comes out
            // wrapped in an AggregateException, and the same holds for the other power actions
            // below.
            AzureQueryResultItem result = _managementService.MachinePowerOn(machineId).Result;

            Logger.Debug($"StartAzureMachine : result = {result}");

            return result;
        }

        public AzureQueryResultItem StopAzureMachine(string machineId)
        {
            AzureQueryResultItem result = _managementService.MachinePowerOff(machineId).Result;

            Logger.Debug($"StopAzureMachine : result = {result}");

            return result;
        }

        public AzureQueryResultItem DeallocateAzureMachine(string machineId)
        {
            AzureQueryResultItem result = _managementService.MachineDeallocate(machineId).Result;

            Logger.Debug($"DeallocateAzureMachine : result = {result}");

            return result;
        }

        public AzureQueryResultItem RestartAzureMachine(string machineId)
        {
            AzureQueryResultItem result = _managementService.MachineRestart(machineId).Result;

            Logger.Debug($"RestartAzureMachine : result = {result}");

            return result;
        }

        public AzureQueryResultItem ReapplyAzureMachine(string machineId)
        {
            AzureQueryResultItem result = _managementService.MachineReapply(machineId).Result;

            Logger.Debug($"ReapplyAzureMachine : result = {result}");

            return result;
        }

        public AzureQueryResultItem EnableDrainModeForSessionHost(string sessionHostId)
        {
            // GetAwaiter().GetResult() also blocks, but it rethrows the task's own exception
            // rather than an AggregateException, unlike the power actions above.
            AzureQueryResultItem result = _managementService.EnableDrainMode(sessionHostId).GetAwaiter().GetResult();

            Logger.Debug($"EnableDrainModeForSessionHost : result = {result}");

            return result;
        }

        public AzureQueryResultItem DisableDrainModeForSessionHost(string sessionHostId)
        {
            AzureQueryResultItem result = _managementService.DisableDrainMode(sessionHostId).GetAwaiter().GetResult();

            Logger.Debug($"DisableDrainModeForSessionHost : result = {result}");

            return result;
        }

        public string[] GetPhysicalZones(string[] logicalZones, string resourceId, string locationName)
        {
            // The location service filters per subscription, so the subscription segment of the
            // Azure resource id is passed along with the location name.
            string subscriptionId = AzureStringUtils.ExtractSubscriptionIdFromAzureId(resourceId);
            return _locationsManager.FilterLocationNames(logicalZones, subscriptionId, locationName);
        }

        public event EventHandler<SimpleMessageArgs> StatusChanged;
        public event EventHandler<QueryStatisticsEventArgs> QueryStatisticsReceived;
        /// <summary>
        /// Raised for every processed refresh batch, even when all three lists are empty, and for
        /// each parent removal that actually removed items.
        /// </summary>
        public event EventHandler<AzureItemsReceivedEventArgs> ItemsReceived;
        public event EventHandler<AzureResponseEventArgs> RawItemsReceived;
        public event ErrorEventHandler ErrorOccurred;
        public event WarningEventHandler WarningRaised;

        /// <inheritdoc />
        /// <exception cref="T:System.ArgumentNullException">
        /// 	<paramref name="accessTokenBalancer" /> and/or
        /// 	<paramref name="workersManager" /> and/or
        /// 	<paramref name="managementService" /> and/or
        /// 	<paramref name="settingsAccessor" /> and/or
        /// 	<paramref name="azureService" /> and/or
        /// 	<paramref name="requestCounter" /> and/or
        /// 	<paramref name="skuDetailsDataCacheManager" /> and/or
        /// 	<paramref name="costsManager" /> and/or
        /// 	<paramref name="resourceNetworkCostsStore" /> and/or
        /// 	<paramref name="networkInterfacesManager" /> and/or
        /// 	<paramref name="locationsManager" /> is <see langword="null" />.
        /// </exception>
        public PollingCloudAccessor(
            IAccessTokenBalancer accessTokenBalancer,
            IWorkersManager workersManager,
            IAzureManagementActionsApiService managementService,
            ISettingsAccessor settingsAccessor,
            IAzureResourceFetcher azureService,
            IRequestCounter requestCounter,
            ISkuDetailsDataCache skuDetailsDataCacheManager,
            ICostFormatter costsManager,
            INetworkCostCache resourceNetworkCostsStore,
            INetworkInterfaceHandler networkInterfacesManager,
            ILocationService locationsManager
        )
        {
            // Every dependency is required. A null argument throws before any event subscription
            // is made, so a failed construction leaves no handler attached to the workers manager.
            _accessTokenBalancer = accessTokenBalancer ?? throw new ArgumentNullException(nameof(accessTokenBalancer));
            _workersManager = workersManager ?? throw new ArgumentNullException(nameof(workersManager));
            _managementService = managementService ?? throw new ArgumentNullException(nameof(managementService));
            _settingsAccessor = settingsAccessor ?? throw new ArgumentNullException(nameof(settingsAccessor));
            _azureService = azureService ?? throw new ArgumentNullException(nameof(azureService));
            _requestCounter = requestCounter ?? throw new ArgumentNullException(nameof(requestCounter));
            _skuDetailsDataCacheManager = skuDetailsDataCacheManager ?? throw new ArgumentNullException(nameof(skuDetailsDataCacheManager));
            _costsManager = costsManager ?? throw new ArgumentNullException(nameof(costsManager));
            _resourceNetworkCostsStore = resourceNetworkCostsStore ?? throw new ArgumentNullException(nameof(resourceNetworkCostsStore));
            _networkInterfacesManager = networkInterfacesManager ?? throw new ArgumentNullException(nameof(networkInterfacesManager));
            _locationsManager = locationsManager ?? throw new ArgumentNullException(nameof(locationsManager));

            _receiveTimeoutNotificationInterval = settingsAccessor.GetReceiveTimeoutNotificationInterval();

            // These three handlers stay attached for the object's lifetime. Dispose detaches
            // exactly the same three.
            _workersManager.ItemsRefreshed += WorkersManagerItemsRefreshed;
            _workersManager.ErrorOccurred += WorkersManagerErrorOccurred;
            _workersManager.ParentItemNotFound += WorkersManagerParentItemNotFound;
        }

        private void WorkersManagerErrorOccurred(object sender, ErrorEventArgs e)
        {
            OnWorkersManagerErrorOccurred(sender, e);
        }

        private void WorkersManagerParentItemNotFound(object sender, ParentItemNotFoundEventArgs e)
        {
            // Takes the refresh lock so that removal by parent cannot run between a batch's
            // marking and its sweep.
            lock (_refreshingLockObject)
            {
                var removedItems = new List<AzureBaseDataItem>();

                // Items whose parent is gone leave the repository here. They are reported as
                // removals with empty new and updated lists.
                removedItems.AddRange(_itemsRepository.RemovedByParentId(e.ParentId));

                // No event is raised when no stored item had that parent.
                if (removedItems.Any())
                {
                    // post the change
                    ItemsReceived?.Invoke(this,
                        new AzureItemsReceivedEventArgs(
                            new List<AzureBaseDataItem>(),
                            new List<AzureBaseDataItem>(),
                            removedItems,
                            e.RemainingSubscriptionRequestsInfo,
                            e.SubscriptionRequestRetries));

                }
            }
        }

        /// <summary>Handles the ItemsRefrehing event of the WorkersManager control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemsRefreshedEventArgs" /> instance containing the event data.</param>
        private void WorkersManagerItemsRefreshed(object sender, ItemsRefreshedEventArgs e)
        {
            lock (_refreshingLockObject)
            {
                Logger.InfoWithMethodName($"event=Start count={e.Items.Count}");

                var stopWatch = Stopwatch.StartNew();

                // Clears the marks left by the previous batch, so the sweep after the loop can
                // find stored items that this batch's listings no longer contain.
                _itemsRepository.ResetMarks();

                var newItems = new List<AzureBaseDataItem>();
                var updatedItems = new List<AzureBaseDataItem>();
                var removedItems = new List<AzureBaseDataItem>();

                var timeoutMessage = string.Empty;
                // Collects each type and scope pair that appeared in a processed response. Only
                // those listings are swept, so a type absent from this batch keeps all its items.
                var updatedRelatedCostTypes = new HashSet<(string Type, string Scope)>();
                // Collects resource ids named by cost lines. The comparison ignores case, so ids
                // differing only in case are looked up once.
                var allKnownRelatedCostTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (var azureResponse in e.Items)
                {
                    // Null and error responses are skipped entirely. They raise no raw event and
                    // add no type to the sweep, so a failed request never causes removals.
                    if (azureResponse == null)
                    {
                        continue;
                    }

                    if (azureResponse.IsError)
                    {
                        continue;
                    }

                    // The raw response is published before any of its items are enriched or
                    // stored.
                    RawItemsReceived?.Invoke(this, new AzureResponseEventArgs(azureResponse));

                    var items = azureResponse.GetItems();

                    Logger.DebugWithMethodName($"event=ProcessAzureItems source_type={azureResponse.SourceTypeName} count={items.Count}");

                    using (var enumerator = items.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var item = enumerator.Current;

                            // Items that the workers manager reports as removed are neither
                            // enriched nor stored. Their type and scope still enter the sweep
                            // below.
                            if (e.RemovedItems?.Contains(item) ?? false)
                            {
                                continue;
                            }

                            // Cost lines are only collected here. Their resources are re-fed to
                            // the cost formatter after the loop, once the whole batch is known.
                            if (item is Cost cost)
                            {
                                foreach (var relatedCostResourceId in _costsManager.GetCostLines(cost))
                                {
                                    allKnownRelatedCostTypes.Add(relatedCostResourceId);
                                }
                            }

                            // Enrichment runs for every item, including costs and SKU details that
                            // are never stored, because it also fills caches and feeds the cost
                            // formatter.
                            SetItemRelatedProperties(item);

                            // Together the two checks exclude Cost, SkuDetail and
                            // TenantIdDescription items, and every other item is stored.
                            var addItem = IsItemNotCost(item) && IncludeItem(item);

                            if (addItem)
                            {
                                // TryAddItem returns false for an id already in the repository,
                                // and the item is then reported as an update rather than as new.
                                if (_itemsRepository.TryAddItem(item))
                                {
                                    // something new happened and needs to be propagated
                                    newItems.Add(item);
                                }
                                else
                                {
                                    //merely an update of an existing item
                                    updatedItems.Add(item);
                                }
                            }
                        }
                    }

                    // A list is swept within the scope its items stand in (ItemsRepository.ListScope).
                    foreach (var type in items.Select(x => (x.Type, ItemsRepository.ListScope(x))).Distinct())
                    {
                        // Distinct makes a type and scope listed by many items in one response
                        // enter the set once. The HashSet also merges repeats across responses.
                        updatedRelatedCostTypes.Add(type);
                    }

                    // Example: with a 30 s interval, a response of 45 000 ms sets the message.
                    // However many responses are slow, only one warning follows the batch.
                    if (azureResponse.TotalMilliseconds > _receiveTimeoutNotificationInterval.TotalMilliseconds)
                    {
                        timeoutMessage = "Azure API timeout limit reached, data collection continues, however it takes a while.";
                    }
                }

                // The sweep waits until all responses are processed, so an item listed by a later
                // response of the same batch is already marked and is not removed.
                foreach (var key in updatedRelatedCostTypes)
                {
                    removedItems.AddRange(_itemsRepository.RemovedUnmarkedItems(key.Type, key.Scope));
                }

                // This must run before ItemsReceived is raised because it appends to updatedItems.
                // Resources named by a cost line are looked up and fed to the cost formatter
                // again; those not already new or updated in this batch are reported as updates.
                UpdateCostsForAffectedItems(allKnownRelatedCostTypes, newItems, updatedItems);

                // Raised inside the lock, so subscribers finish before the next batch or parent
                // removal can begin.
                ItemsReceived?.Invoke(this, new AzureItemsReceivedEventArgs(newItems, updatedItems, removedItems, 
                    e.RemainingSubscriptionRequestsInfo, e.SubscriptionRequestRetries));
                // Statistics are taken once per batch, after the items are published.
                QueryStatisticsReceived?.Invoke(this, _workersManager.RefreshStatistics());

                if (!string.IsNullOrEmpty(timeoutMessage))
                {
                    // The workers manager is passed as sender, not this accessor.
                    WarningRaised?.Invoke(sender, new WarningEventArgs(timeoutMessage));
                }

                Logger.InfoWithMethodName($"event=Finish elapsed={stopWatch.ElapsedMilliseconds}");
            }
        }

        /// <summary>
        /// Creates a cost record with the specifie properties.
        /// </summary>
        private CostRecord CreateCostRecord(string resouceId, decimal? cost, string currency)
        {
            // HasCost separates a missing value from a real zero. A null cost gives Cost 0 with
            // HasCost false, while 0m gives Cost 0 with HasCost true.
            var hasCost = cost.HasValue;
            var newCostRecord = new CostRecord
            {
                Cost = cost ?? decimal.Zero,
                Currency = currency,
                HasCost = hasCost,
                ResouceId = resouceId,
                ResourceLocation = null,
                BillingMonth = null
            };

            return newCostRecord;
        }

        /// <summary>
        /// Re-feeds stored resources named by cost lines to the cost formatter and appends them to
        /// updatedItems. Ids with no stored item are dropped silently.
        /// </summary>
        private void UpdateCostsForAffectedItems(
            IEnumerable<string> relatedCostResourceIds,
            IEnumerable<AzureBaseDataItem> newItems,
            List<AzureBaseDataItem> updatedItems)
        {
            // Resources already new or updated in this batch take the costs again but are not
            // reported a second time in the same event.
            var relatedResources = new HashSet<string>(newItems.Concat(updatedItems).Select(x => x.Id));

            // A failed lookup maps to null, which the Where drops. ToList runs the lookups once,
            // so the count and the loop see the same items.
            var itemsToUpdate = relatedCostResourceIds
                .Select(x =>
                {
                    if (!_itemsRepository.TryGetAzureDataItemForCostUpdate(x, out var item))
                    {
                        return null;
                    }
                    return item;
                })
                .Where(x => x != null)
                .ToList();

            // This check only logs. The method still continues and logs zero counts.
            if (!itemsToUpdate.Any())
            {
                Logger.DebugWithMethodName("event=NoItemsToUpdate");
            }

            var counter = 0;

            foreach (var itemToUpdate in itemsToUpdate)
            {
                // This is the same formatter call SetItemRelatedProperties makes per item. Here it
                // runs after every cost line of the batch is known.
                _costsManager.AddDataItem(itemToUpdate);

                counter++;
            }

            Logger.InfoWithMethodName($"event=Finish items_count={itemsToUpdate.Count} update_count={counter}");

            // Example: cost lines name A and B, and A was new in this batch. Both are re-fed to
            // the formatter, but only B is appended as an update.
            updatedItems.AddRange(itemsToUpdate.Where(x => !relatedResources.Contains(x.Id)));
        }

        /// <summary>
        /// True unless the item is a tenant description or a cost.
        /// </summary>
        private static bool IncludeItem(AzureBaseDataItem item)
        {
            return (item is TenantIdDescription || item is Cost) == false;
        }

        /// <summary>
        /// False for costs and SKU details, which only feed the formatter and the SKU cache.
        /// </summary>
        private static bool IsItemNotCost(AzureBaseDataItem item)
        {
            return item is Cost == false &&
                item is SkuDetail == false;
        }

        /// <summary>
        /// Lookups depend on arrival order. A VM only gets SKU or network data that was cached
        /// earlier, in this batch or a previous one.
        /// </summary>
        private void SetItemRelatedProperties(AzureBaseDataItem item)
        {
            switch (item)
            {
                case SkuDetail skuDetails:
                    AddOrUpdateSkuDetails(skuDetails);
                    break;
                case VirtualMachine vm:
                    SetManagedDisksState(vm);
                    // The hardware lookup reads the SKU cache that SkuDetail items fill. A VM
                    // processed before its SKU arrives keeps no family or size until a later
                    // batch.
                    SetVirtualMachineHardwareProperties(vm.Properties, vm.Location);
                    SetVirtualMachineNetworkingCosts(vm);
                    SetInternalDomainNameSuffix(vm);
                    break;
                // Scale set VM records get disk and hardware data, but no networking costs and no
                // domain suffix.
                case VirtualMachineScalesSetsVMsRecord vm:
                    SetManagedDisksState(vm);
                    SetVirtualMachineHardwareProperties(vm.Properties, vm.Location);
                    break;
                case NetworkCostDataItem networkCost:
                    // Network statistics are only cached here. VMs and resource groups processed
                    // after them read these values by id.
                    AddSkuDetailsFromNetworkstatistics(networkCost);
                    break;
                case ResourceGroup resourceGroup:
                    SetResourceGroupCosts(resourceGroup);
                    break;
                case NetworkInterface networkInterface:
                    UpdateNetworkInterfaceAssociation(networkInterface);
                    break;
                case Location location:
                    AddLocationLookups(location);
                    break;
            }

            // Every item reaches the formatter whatever its type, after its type-specific
            // enrichment.
            _costsManager.AddDataItem(item);
        }

        private void UpdateNetworkInterfaceAssociation(NetworkInterface networkInterface)
        {
            _networkInterfacesManager.ProcessNetworkInterface(networkInterface);
        }

        private void AddLocationLookups(Location location)
        {
            // Update location lookups with subscription context
            var subscriptionId = AzureStringUtils.ExtractSubscriptionIdFromAzureId(location.Id);
            // A location id without a subscription segment is logged and adds no lookup.
            if (!string.IsNullOrEmpty(subscriptionId))
            {
                _locationsManager.UpdateLocation(location, subscriptionId);
            }
            else
            {
                Logger.Warn($"Could not extract subscription ID from location ID: {location.Id}");
            }
        }

        private void SetInternalDomainNameSuffix(VirtualMachine virtualMachine)
        {
            // The suffix comes from the first network interface's id only, and any further
            // interfaces are ignored.
            var nic = virtualMachine.Properties.NetworkProfile.NetworkInterfaces.FirstOrDefault();
            if (nic == null)
            {
                Logger.Info($"VM with {nameof(virtualMachine.Id)} ='{virtualMachine.Id}', " +
                            $"{nameof(virtualMachine.Name)} = '{virtualMachine.Name}' has no network interfaces.");
                return;
            }

            // The interface id is passed through NormalizeName, and the returned value is stored
            // on the VM.
            virtualMachine.InternalDomainNameSuffix = _networkInterfacesManager.NormalizeName(nic.Id);
        }

        private void SetVirtualMachineNetworkingCosts(VirtualMachine virtualMachine)
        {
            // Looks up the store filled from NetworkCostDataItem statistics by VM id. A miss
            // leaves the four bandwidth costs unset.
            var networkCostDataItem = _resourceNetworkCostsStore.GetResourceNetworkCost(virtualMachine.Id);
            if (networkCostDataItem == null)
            {
                Logger.Info($"Cost details network costs for virtual machine with {nameof(virtualMachine.Id)}={virtualMachine.Id} have not been found.");
                return;
            }

            // Each bandwidth category gets its own record with the VM id and the shared currency.
            // A null cost becomes 0 with HasCost false.
            virtualMachine.CostInterContinentalBandwidth = CreateCostRecord(virtualMachine.Id, 
                networkCostDataItem.InterContinentalBandwidthCost, networkCostDataItem.Currency);
            virtualMachine.CostInterRegionBandwidth = CreateCostRecord(virtualMachine.Id, 
                networkCostDataItem.InterRegionBandwidthCost, networkCostDataItem.Currency);
            virtualMachine.CostGlobalNetworkRoutingBandwidthIngress = CreateCostRecord(virtualMachine.Id, 
                networkCostDataItem.GlobalNetworkRoutingBandwidthIngressCost, networkCostDataItem.Currency);
            virtualMachine.CostGlobalNetworkRoutingBandwidthEgress = CreateCostRecord(virtualMachine.Id, 
                networkCostDataItem.GlobalNetworkRoutingBandwidthEgressCost, networkCostDataItem.Currency);
        }

        private void SetResourceGroupCosts(ResourceGroup resourceGroup)
        {
            // Works the same way as the VM version, keyed by the resource group id.
            var networkCostDataItem = _resourceNetworkCostsStore.GetResourceNetworkCost(resourceGroup.Id);
            if (networkCostDataItem == null)
            {
                Logger.Info($"Network costs for resource group with {nameof(resourceGroup.Id)}={resourceGroup.Id} have not been found.");
                return;
            }

            resourceGroup.CostInterContinentalBandwidth = CreateCostRecord(resourceGroup.Id, 
                networkCostDataItem.InterContinentalBandwidthCost, networkCostDataItem.Currency);
            resourceGroup.CostInterRegionBandwidth = CreateCostRecord(resourceGroup.Id, 
                networkCostDataItem.InterRegionBandwidthCost, networkCostDataItem.Currency);
            resourceGroup.CostGlobalNetworkRoutingBandwidthIngress = CreateCostRecord(resourceGroup.Id, 
                networkCostDataItem.GlobalNetworkRoutingBandwidthIngressCost, networkCostDataItem.Currency);
            resourceGroup.CostGlobalNetworkRoutingBandwidthEgress = CreateCostRecord(resourceGroup.Id, 
                networkCostDataItem.GlobalNetworkRoutingBandwidthEgressCost, networkCostDataItem.Currency);
        }

        private void AddSkuDetailsFromNetworkstatistics(NetworkCostDataItem networkCostDataItem)
        {
            // Machine and resource group statistics go into one store, and both kinds are read
            // back by resource id.
            _resourceNetworkCostsStore.CacheNetworkCosts(networkCostDataItem.MachineStatistics);
            _resourceNetworkCostsStore.CacheNetworkCosts(networkCostDataItem.ResourceGroupStatistics);
        }

        private void SetVirtualMachineHardwareProperties(Properties virtualMachineProperties, string location)
        {
            // Null properties or an empty VmSize leave the profile untouched.
            var hardwareProfile = virtualMachineProperties?.HardwareProfile;

            if (string.IsNullOrEmpty(hardwareProfile?.VmSize))
            {
                return;
            }

            // The key is made of the size, the fixed type virtualMachines and the item's location,
            // so the same size in two regions is looked up separately.
            var skuDetails = _skuDetailsDataCacheManager.GetSkuDetails(new SkuKey(hardwareProfile?.VmSize,"virtualMachines",location));
            if (skuDetails == null)
            {
                return;
            }
            // Only family and size are copied. When no SKU is found, whatever values were there
            // before remain.
            hardwareProfile.VmFamily = skuDetails.family;
            hardwareProfile.SizeName = skuDetails.size;
        }

        private void AddOrUpdateSkuDetails(SkuDetail skuDetail)
        {
            _skuDetailsDataCacheManager.AddOrUpdateSkuDetail(skuDetail);
        }

        private void SetManagedDisksState(VirtualMachineScalesSetsVMsRecord vm)
        {
            // The null-conditional chains pass nulls for a record without a storage profile, and
            // the helpers then return without doing anything.
            SetManagedDisksState(vm?.Properties?.StorageProfile?.DataDisks, vm?.Id);
            SetManagedOsDiskState(vm?.Properties?.StorageProfile?.OsDisk, vm?.Id);
        }

        private void SetManagedDisksState(VirtualMachine vm)
        {
            SetManagedDisksState(vm?.Properties?.StorageProfile?.DataDisks, vm?.Id);
            SetManagedOsDiskState(vm?.Properties?.StorageProfile?.OsDisk, vm?.Id);
        }

        /// <summary>
        /// Relies on managed disk items already stored in the repository. A disk not yet known
        /// keeps the values the VM reported.
        /// </summary>
        private void SetManagedDisksState(List<DataDisk> dataDisks, string vmId)
        {
            if (string.IsNullOrEmpty(vmId))
            {
                return;
            }

            if (dataDisks == null)
            {
                return;
            }

            foreach (var disk in dataDisks)
            {
                if (disk?.ManagedDisk != null)
                {
                    if (_itemsRepository.TryGetManagedDisk(disk.ManagedDisk.Id, out var managedDisk))
                    {
                        // ManagedBy is compared with this VM id ignoring case, so a disk whose
                        // ManagedBy names another resource is flagged false.
                        disk.ManagedDisk.ManagedByCurrentMachine = string.Equals(managedDisk.ManagedBy, vmId, StringComparison.OrdinalIgnoreCase);
                        disk.DiskSizeGB = managedDisk.Properties.DiskSizeGB;
                        disk.ManagedDisk.StorageAccountType = managedDisk.Sku.Name;
                    }
                }
            }
        }

        /// <summary>
        /// The OS disk gets size and storage type only. No ManagedByCurrentMachine flag is set on
        /// it.
        /// </summary>
        private void SetManagedOsDiskState(OSDisk osDisk, string vmId)
        {
            if (string.IsNullOrEmpty(vmId) || string.IsNullOrEmpty(osDisk?.ManagedDisk?.Id))
            {
                return;
            }

            if (_itemsRepository.TryGetManagedDisk(osDisk.ManagedDisk.Id, out var managedDisk))
            {
                osDisk.DiskSizeGB = managedDisk.Properties.DiskSizeGB;
                osDisk.ManagedDisk.StorageAccountType = managedDisk.Sku.Name;
            }
        }

        /// <summary>Handles the ErrorOccurred event of the WorkersManager control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ErrorEventArgs" /> instance containing the event data.</param>
        private void OnWorkersManagerErrorOccurred(object sender, ErrorEventArgs e)
        {
            // Re-raises with the workers manager's sender and the original arguments.
            ErrorOccurred?.Invoke(sender, e);
        }

        private void OnPublishInformation(string message)
        {
            StatusChanged?.Invoke(this, new SimpleMessageArgs { Message = message });
        }

        # region ICloudAccessor implementations for cache update and data retrieval

        public async Task<IReadOnlyCollection<Subscription>> GetSubscriptions(CancellationToken cancellationToken)
        {
            // Tokens are fetched and materialized once before any fetch.
            var accessTokens = (await AccessTokenBalancer.GetAccessTokens(cancellationToken)).ToList();
            Dictionary<string, Subscription> subscriptionsByIndex = null;
            foreach (var (_, accessToken) in accessTokens)
            {
                // ToDictionary throws if one token's result repeats an id.
                var subscriptions = (await _azureService.FetchSubscriptions(accessToken, cancellationToken)).ToDictionary(x => x.Id);
                // The first token seeds the map, and each later token narrows it to ids it also
                // returned, keeping the first token's objects. Example: {A,B,C} then {B,C,D} gives
                // B and C.
                subscriptionsByIndex = subscriptionsByIndex?.Keys.Intersect(subscriptions.Keys).ToDictionary(x => x, x => subscriptionsByIndex[x])
                    ?? subscriptions;
            }

            // With no tokens the map stays null, and an empty list is returned.
            return subscriptionsByIndex?.Select(x => x.Value).ToList() ?? new List<Subscription>();
        }

        public async Task<IReadOnlyCollection<ResourceGroup>> GetResourceGroups(CancellationToken cancellationToken)
        {
            var accessTokens = (await AccessTokenBalancer.GetAccessTokens(cancellationToken)).ToList();
            Dictionary<string, ResourceGroup> resourceGroupsByIndex = null;
            foreach (var (_, accessToken) in accessTokens)
            {
                var resourceGroups = (await _azureService.FetchResourceGroups(accessToken, cancellationToken)).ToDictionary(x => x.Id, x => x);
                // Uses the same intersection across tokens as GetSubscriptions, keyed by resource
                // group id.
                resourceGroupsByIndex = resourceGroupsByIndex?.Keys.Intersect(resourceGroups.Keys).ToDictionary(x => x, x => resourceGroupsByIndex[x])
                    ?? resourceGroups;
            }

            return resourceGroupsByIndex?.Select(x => x.Value).ToList() ?? new List<ResourceGroup>();
        }

        public async Task<IReadOnlyCollection<Location>> GetLocations(CancellationToken cancellationToken)
        {
            var accessTokens = (await AccessTokenBalancer.GetAccessTokens(cancellationToken)).ToList();
            Dictionary<string, Location> locationsByIndex = null;
            foreach (var (_, accessToken) in accessTokens)
            {
                var locations = (await _azureService.FetchLocations(accessToken, cancellationToken)).ToDictionary(x => x.Id, x => x);
                // Uses the same intersection across tokens, keyed by location id.
                locationsByIndex = locationsByIndex?.Keys.Intersect(locations.Keys).ToDictionary(x => x, x => locationsByIndex[x])
                    ?? locations;
            }

            return locationsByIndex?.Select(x => x.Value).ToList() ?? new List<Location>();
        }

        #endregion ICloudAccessor implementations for cache update
        #region ICloudAccessor

        public Task Start()
        {
            return StartPollingAzure();
        }

        /// <summary>Starts the polling.</summary>
        public async Task StartWithSnapshot()
        {
            // Waits on the snapshot event even when polling was already running and
            // StartPollingAzure returned at once. This blocks the calling thread until the
            // snapshot is signalled.
            await StartPollingAzure();

            // wait for a snapshot to be ready
            _workersManager.SnapshotReadyEvent.Wait();
        }

        /// <summary>Stops the polling.</summary>
        public void Stop()
        {
            // Returns at once when not polling, so disposing an accessor that never started only
            // detaches the handlers.
            if (!_polling)
            {
                return;
            }

            OnPublishInformation("Stopped Polling");

            // stops all threads
            _cancellationTokenSource.Cancel();

            // Request counting stops together with the workers and is started again in
            // StartPollingAzure.
            RequestCounter.Stop();

            // clear our cache such that upon restart we can expect new data in any case
            _skuDetailsDataCacheManager.ClearData();

            _azureService.ClearCache();

            // Cleared last, after the token is cancelled and both caches are emptied.
            _polling = false;
        }

        /// <summary>Warning: this will change the chunk size while polling</summary>
        /// <param name="chunkSize">The number of subscriptions to query in a single batch</param>
        public void SetChunkSize(int chunkSize)
        {
            // Forwarded as is. The chunk size is not checked here.
            _workersManager.SetChunkSize(chunkSize);
        }

        public void Dispose()
        {
            // Stop runs first, so the workers are cancelled before the handlers are detached and
            // the token source is disposed.
            Stop();

            _workersManager.ItemsRefreshed -= WorkersManagerItemsRefreshed;
            _workersManager.ErrorOccurred -= WorkersManagerErrorOccurred;
            _workersManager.ParentItemNotFound -= WorkersManagerParentItemNotFound;

            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
        }

        private async Task StartPollingAzure()
        {
            // A call while already polling does nothing, so only one set of workers is started at
            // a time.
            if (_polling)
            {
                return;
            }

            // Tokens are requested before anything else starts. If this throws, the accessor stays
            // not polling and nothing has been started.
            await AccessTokenBalancer.GetAccessTokens(CancellationToken.None);

            OnPublishInformation("Polling...");

            _cancellationTokenSource = new CancellationTokenSource();

            // Emptying the repository makes every stored item of the first batch after a restart
            // count as new.
            _itemsRepository.Clear();

            // start polling for request threshold
            RequestCounter.Start();

            // start the workers
            _workersManager.StartPolling(_cancellationTokenSource.Token);

            // Set only after the workers start, so an exception from StartPolling leaves the flag
            // false.
            _polling = true;
        }

        #endregion ICloudAccessor
    }
}
