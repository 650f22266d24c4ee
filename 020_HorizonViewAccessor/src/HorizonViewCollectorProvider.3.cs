/*
 * Turns Horizon View API query results into in-memory objects. QueryServiceObjects pages through a
 * query cursor: it opens it with CreateQueryServiceCursor, reads pages with QueryService_GetNext,
 * then releases it with QueryService_Delete. Each of these helpers sends its own telemetry and
 * shares the open-cursor counter. If the query fails, cached results for the same entity type can
 * be used in its place. The farm and application builders map summary, health and detail records
 * by ID into HorizonFarm and HorizonApplication objects, skipping any record whose build throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HorizonCommon;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.ViewApiService;
using log4net;
using CalnoRix.General;
using System.Collections;
using System.Diagnostics;

namespace HorizonViewAccessor
{
	public partial class HorizonViewCollectorProvider
	{
        /// <summary>
        /// Returns every object of entityType across all pages, or null if cancellation is
        /// requested. On failure it returns cached items when any exist and an empty list
        /// otherwise, and isTimeout tells the caller whether the root cause was a timeout.
        /// </summary>
        public virtual IEnumerable<object> QueryServiceObjects(string entityType, out bool isTimeout)
        {
            isTimeout = false;
            var allItems = new List<object>();
            var sw = new Stopwatch();
            var containerID = string.Empty;
            // Each page holds at most the configured page size, and maxPageSizeSpecified must be
            // set or the page size is not applied.
            var query = new QueryDefinition { queryEntityType = entityType, maxPageSize = ce6fba6f5f43198dbcca186ac86aad5cc, maxPageSizeSpecified = true };

            try
            {
                sw.Start();
                cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("QueryService: Start to perform query for entity type '" + entityType + "'.");

                // The early null return still runs the finally block, so telemetry is sent with
                // the count collected so far.
                if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                    return null;

                var results = CreateQueryServiceCursor(query, entityType);
                bool isFininshed;
                do
                {
                    if ((results != null) && (results.results != null))
                    {
                        // The loop ends once the server reports no remaining items. A null page or
                        // a page with null results also ends it.
                        isFininshed = results.remainingCount == 0;
                        allItems.AddRange(results.results);
                        cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"QueryService: Query for entity type '{entityType}' collected {results.results.Length} objects.");
                        if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                            return null;

                        if (!isFininshed)
                        {
                            // Get next page.
                            results = QueryService_GetNext(results.id, entityType);
                        }
                        else if (ca5ce06a9ecc559c55f95c8f732586476 != null)
                                ca5ce06a9ecc559c55f95c8f732586476.AddQuery("QueryCreate" + entityType, allItems);
                    }
                    else
                        isFininshed = true;

                }
                while (false == isFininshed);

                // Deletes the server side state associated with queryResult.id.
                QueryService_Delete(results.id, entityType);

                sw.Stop();
                cdd5e4fddc09f1d4348e2628cdcacd96f.Debug(
                    $"QueryService: Finished collection for '{entityType}', collected total number {allItems.Count} objects.");
            }
            catch (Exception exc)
            {
                if (_dataErrorCollector != null)
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                else
                {
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in QueryServiceObjects - _dataErrorCollector == null");
                }
                sw.Stop();
                // The helpers wrap service exceptions once, so a TimeoutException thrown by the
                // service call shows up here as the inner exception.
                if ((exc.InnerException != null) && (exc.InnerException is TimeoutException))
                    isTimeout = true;

                containerID = sxDebug.GetRecursiveException(exc);
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed in QueryServiceObjects with passed QueryEntityType '" + entityType +
                    "', due to '" + exc.Message + "'.");

                // The cache is looked up under the same "QueryCreate"+entityType key that a
                // successful run stores under.
                var staleItems = ca5ce06a9ecc559c55f95c8f732586476?.GetCachedQuery("QueryCreate" + entityType, exc);
                if (staleItems != null)
                {
                    allItems = ((IEnumerable<object>)staleItems)?.ToList();
                    DebugBadLine("Stale data, error on QueryCreate" + entityType);
                }
                // The second argument tells ProcessQueryException whether cached data was returned
                // in place of live results.
                ProcessQueryException(exc, staleItems != null);
            }
            finally
            {
                // The operation label is "list" when the entity type contains "View" and "info"
                // otherwise. For example, "FarmSummaryView" is logged as "list" and
                // "FarmHealthInfo" as "info".
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", entityType, "QueryService", (entityType.Contains("View") ? "list" : "info"), sw.ElapsedMilliseconds, containerID,
                    " total_items=" + allItems.Count.ToString() + DumpQueryToLogs(query));
            }

            return allItems;
        }

        /// <summary>
        /// Opens a server-side query and counts the cursor as open. Failures are counted in
        /// TotalErrors and rethrown wrapped, so the caller's catch counts the same failure again
        /// and handles it.
        /// </summary>
        private QueryResults CreateQueryServiceCursor(QueryDefinition query, string subject)
		{
			var sw = new Stopwatch();
			var containerID = string.Empty;
			try
			{
				sw.Start();

				var queryResult = c80bcf0092d75fd2b688421da789e2497.QueryService.QueryService_Create(query);
				// The counter goes up only after a successful create, matching the decrement in
				// QueryService_Delete.
				var queryCursorCount = Interlocked.Increment(ref c099d756f1e6f360b8d3a82444baa6205);
				cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"CreateQueryServiceCursor - {subject} - {queryCursorCount}");

				sw.Stop();
				return queryResult;
			}
			catch (Exception exc)
			{
				if (_dataErrorCollector != null)
					Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
				else
				{
					cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in CreateQueryServiceCursor - _dataErrorCollector == null");
				}
				sw.Stop();
				containerID = sxDebug.GetRecursiveException(exc);
				throw new Exception("Failed to create a cursor due to: " + exc.Message, exc);
			}
			finally
            {
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "QueryService_Create", "maintenance", "", sw.ElapsedMilliseconds, containerID,
                    "subject=" + subject);
            }
		}

		/// <summary>
		/// Fetches the next page for an open cursor. It does not count errors itself; it leaves
		/// that to QueryServiceObjects by rethrowing a wrapped exception.
		/// </summary>
		private QueryResults QueryService_GetNext(QueryId queryID, string entityType)
		{
			var sw = new Stopwatch();
			var containerID = string.Empty;
			try
			{
				sw.Start();
				return c80bcf0092d75fd2b688421da789e2497.QueryService.QueryService_GetNext(queryID);
			}
			catch (Exception exc)
			{
				containerID = sxDebug.GetRecursiveException(exc);
				throw new Exception("Failed to get next query due to: " + exc.Message, exc);
			}
			finally
			{
				sw.Stop();
				SendQueryTelemetry(LocalPodId?.id, "api_invoke", "QueryService_GetNext", "maintenance", "list", sw.ElapsedMilliseconds, containerID,
					"entityType=" + entityType);
			}
		}

		/// <summary>
		/// Releases a cursor. A failure is logged and swallowed so that results already collected
		/// are still returned, but the open-cursor counter then stays incremented.
		/// </summary>
		private void QueryService_Delete(QueryId queryID, string entityType)
		{
			var sw = new Stopwatch();
			var containerID = string.Empty;
			try
			{
				sw.Start();
				c80bcf0092d75fd2b688421da789e2497.QueryService.QueryService_Delete(queryID);
				sw.Stop();

				var queryCursorCount = Interlocked.Decrement(ref c099d756f1e6f360b8d3a82444baa6205);
				// This reads the shared field again rather than using queryCursorCount, so another
				// thread's change can appear in the message.
				cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"DeleteQueryServiceByCursor - {entityType} - {c099d756f1e6f360b8d3a82444baa6205}");
			}
			catch (Exception exc)
			{
				containerID = sxDebug.GetRecursiveException(exc);
				cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Delete the server side state associated with this cursor id " + queryID?.id + " failed due to: " + exc.Message, exc);
			}
			finally
			{
				sw.Stop();
				SendQueryTelemetry(LocalPodId?.id, "api_invoke", "QueryService_Delete", "maintenance", "seek", sw.ElapsedMilliseconds, containerID,
					"subject=" + entityType);
			}
		}

		/// <summary>
		/// Builds farms keyed by farm ID. It returns the farms built so far when cancellation is
		/// requested. farmsHealthEx must not be null, and each summary must have a non-null id.
		/// </summary>
		private Dictionary<string, HorizonFarm> CreateHVFarmObjFromJsonData(IEnumerable farmsInfo, IEnumerable<object> farmsHealthInfo, Dictionary<string, FarmInfo> farmsHealthEx, HorizonPod parentHVPod)
		{
			var farms = new Dictionary<string, HorizonFarm>();

			if (farmsInfo != null)
			{
				// Health records are indexed once up front, so each farm is matched by ID without
				// scanning the list again.
				var farmsHealthErrors = GetFarmsHealthInfo(farmsHealthInfo);
				// Iterating over the result set.
				foreach (FarmSummaryView farmSummaryInfo in farmsInfo)
				{
                    if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                        return farms;

                    // A farm with no health or detail record still gets built; the missing parts
                    // are passed as null.
                    farmsHealthErrors.TryGetValue(farmSummaryInfo.id.id, out FarmHealthInfo farmHealthInfo);
					farmsHealthEx.TryGetValue(farmSummaryInfo.id.id, out FarmInfo farmInfoDetails);
					var curHVFarmObj = BuildHVFarmObj(farmSummaryInfo, parentHVPod, farmHealthInfo, farmInfoDetails);
					if (curHVFarmObj != null)
					{
						// Add the object into the list.
						farms.Add(curHVFarmObj.Id, curHVFarmObj);
					}
				}
			}
			return farms;
		}

		/// <summary>
		/// Indexes health records by farm ID. Any bad entry, such as a repeated ID, a null ID or a
		/// record of another type, makes ToDictionary throw. The method then returns the empty
		/// dictionary, dropping all health data.
		/// </summary>
		private Dictionary<string, FarmHealthInfo> GetFarmsHealthInfo(IEnumerable<object> farmsHealthInfo)
		{
			Dictionary<string, FarmHealthInfo> farmsErrors = new Dictionary<string, FarmHealthInfo>();
			try
			{
				if (farmsHealthInfo != null)
				{
					farmsErrors = farmsHealthInfo.ToDictionary(w => ((FarmHealthInfo)w).id.id, w => (FarmHealthInfo)w);
				}
			}
			catch (Exception exc)
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to get farms health info", exc);
				if (_dataErrorCollector != null)
				{
					Interlocked.Increment(ref _dataErrorCollector.InfrastructureDataCollection);
					Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
				}
				else
				{
					cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in GetFarmsHealthInfo - _dataErrorCollector == null");
				}
				DebugBadLine(c1ea6ab06280308ee2c2131348b56d31b);
			}
			return farmsErrors;
		}

		/// <summary>
		/// Returns null when any step throws, and the caller then skips that farm.
		/// </summary>
		private HorizonFarm BuildHVFarmObj(FarmSummaryView farmsInfo, HorizonPod pod, FarmHealthInfo FarmsErrorInfo, FarmInfo FarmsInfoDetails)
		{
			try
			{
				var ret = new HorizonFarm
				{
					Id = farmsInfo.id?.id,
					FarmId = farmsInfo.id?.id,
					PoolId = farmsInfo.data?.desktop?.id,
					Name = farmsInfo.data?.name,
					Enabled = (farmsInfo.data != null) && (farmsInfo.data.enabled),
					Type = farmsInfo.data?.type,
					AccessGroupId = farmsInfo.data?.accessGroup?.id,
					PrimaryConnectionServer = cf42ec7ba56ed647826e5b42e99d9afe6,
					PodName = pod?.DisplayName,
					IsRDS = (string.Compare(farmsInfo.data?.type, "RDS", StringComparison.InvariantCultureIgnoreCase) == 0),
					AppsCount = farmsInfo.data?.applicationCount ?? 0,
					RDSServerCount = farmsInfo.data?.rdsServerCount ?? 0,
					AccessGroupName = farmsInfo.data?.accessGroupName,

				};
				var farmSetting = FarmsInfoDetails?.data?.settings;
				// Timeout and display protocol settings are copied only when detail settings
				// exist. Otherwise they keep their defaults.
				if (farmSetting != null)
				{
					ret.AutomaticLogoffPolicy = farmSetting.disconnectedSessionTimeoutPolicy;
					ret.AutomaticLogoffMinutes = farmSetting.disconnectedSessionTimeoutMinutes;
					ret.EmptySessionPolicy = farmSetting.emptySessionTimeoutPolicy;
					ret.EmptySessionTimeout = farmSetting.emptySessionTimeoutMinutes;

					var protocol = FarmsInfoDetails?.data?.displayProtocolSettings;
					if (protocol != null)
						ret.DefaultDisplayProtocol = protocol.defaultDisplayProtocol;
				}

				var automatedFarmData = FarmsInfoDetails?.automatedFarmData;
				if (automatedFarmData != null)
				{
					ret.MachineSource = automatedFarmData.provisioningType;
					ret.ProvisioningEnabled = automatedFarmData.virtualCenterProvisioningSettings?.enableProvisioning;
					ret.LastProvisioningError = automatedFarmData.provisioningStatusData?.lastProvisioningError;
					// Instant-clone image fields are filled only when both the provisioning status
					// and its instant-clone part are present.
					if (automatedFarmData.provisioningStatusData?.instantCloneProvisioningStatusData != null)
					{
						var instantCloneProvisioningStatusData = automatedFarmData.provisioningStatusData.instantCloneProvisioningStatusData;
						ret.InstantClonePendingImageState = instantCloneProvisioningStatusData.instantClonePendingImageState;
						ret.InstantCloneCurrentImageState = instantCloneProvisioningStatusData.instantCloneCurrentImageState;
						ret.PendingImageParentVmId = instantCloneProvisioningStatusData.pendingImageParentVm?.id;
						ret.PendingImageParentVmPath = instantCloneProvisioningStatusData.pendingImageParentVmPath;
						ret.PendingImageSnapshotPath = instantCloneProvisioningStatusData.pendingImageSnapshotPath;
					}
				}

				if (FarmsErrorInfo != null)
				{
					ret.HealthStatus = FarmsErrorInfo.health;
					if (FarmsErrorInfo.rdsServerHealth != null)
					{
						// This replaces any earlier server-health map for the same farm. A
						// repeated server ID makes ToDictionary throw, and the outer catch then
						// discards the whole farm.
						cded57cd9ac9e3bdbe9f3ac60378f373a[farmsInfo.id?.id] = FarmsErrorInfo.rdsServerHealth.ToDictionary(w => w.serverId.id, w => w);
					}
				}
				return ret;
			}
			catch (Exception exc)
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.Error($"Failed during build HV Farm Object due to:", exc);
				if (_dataErrorCollector != null)
				{
					Interlocked.Increment(ref _dataErrorCollector.InfrastructureDataCollection);
					Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
				}
				else
				{
					cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in BuildHVFarmObj - _dataErrorCollector == null");
				}
				DebugBadLine(c1ea6ab06280308ee2c2131348b56d31b);
			}
			return null;
		}

		/// <summary>
		/// Builds applications keyed by ID and returns what it has so far on cancellation. Add
		/// throws on a repeated or null Id, and nothing here catches that.
		/// </summary>
		private Dictionary<string, HorizonApplication> CreateHVApplicationsMapFromJsonData(IEnumerable results)
		{
			var ret = new Dictionary<string, HorizonApplication>();

			if (results != null)
			{
				foreach (ApplicationInfo appInfo in results)
				{
                    if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                        return ret;

                    var curApp = BuildHVApplicationObj(appInfo);
					if (curApp != null)
					{
						ret.Add(curApp.Id, curApp);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns null on failure. This outer catch only logs; it does not increment any error
		/// counter.
		/// </summary>
		private HorizonApplication BuildHVApplicationObj(ApplicationInfo appInfo)
		{
			try
			{
				var ret = new HorizonApplication
				{
					Id = appInfo?.id?.id,
					InterId = appInfo?.id?.id,
					Name = appInfo?.data?.name,
					DisplayName = appInfo?.data?.displayName,
					Status = appInfo?.data?.enabled.ToString(),
					AntiAffinity = new ZalriVio.Horizon.API.AntiAffinity()
					{
						Status = appInfo?.data?.enableAntiAffinityRules.ToString(),
						Count = appInfo?.data?.antiAffinityCount.ToString()
					}
				};

				if (appInfo?.data?.antiAffinityPatterns != null)
					ret.AntiAffinity.Patterns = string.Join(", ", appInfo?.data?.antiAffinityPatterns);

				if (appInfo?.data?.connectionServerRestrictions != null)
					ret.ConnectionServerRestrictions = string.Join(", ", appInfo?.data?.connectionServerRestrictions);

				ret.PreLaunchEnabled = appInfo?.data?.enablePreLaunch.ToString();
				ret.Version = appInfo?.executionData?.version;
				ret.Publisher = appInfo?.executionData?.publisher;
				ret.PoolId = appInfo?.executionData?.desktop?.id;

				// SetProperties runs before the name map is updated and receives the same partly
				// filled object.
				SetProperties(appInfo, ret);

                // Collect application map data - application name lookup based on the ID.
                if (!string.IsNullOrEmpty(ret.Name) && !string.IsNullOrEmpty(ret.InterId))
				{
					// Only the first name stored for an ID is kept, and later applications with
					// the same ID do not overwrite it.
					if (!ccdf8e59a072f1523a82f1aea099d693b.ContainsKey(ret.InterId))
					{
						try
						{
							ccdf8e59a072f1523a82f1aea099d693b.Add(ret.InterId, ret.Name);
							cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("***_applicationsMaps AppId {0} Name {1}", ret.InterId, ret.Name);
						}
						catch (Exception exc)
						{
							cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed during _applicationsMaps.Add(): ret.InterId:" + ret.InterId + ", ret.Name: " + ret.Name, exc);
							// An Add failure here is counted as a pool data error, but the
							// application is still returned.
							if (_dataErrorCollector != null)
							{
								Interlocked.Increment(ref _dataErrorCollector.PoolDataCollectionErrors);
								Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
							}
							else
							{
								cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in BuildHVApplicationObj - _dataErrorCollector == null");
							}
							DebugBadLine(c1ea6ab06280308ee2c2131348b56d31b);
						}
					}
				}

				return ret;
			}
			catch (Exception exc)
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed during BuildHVApplicationObj.", exc);
				DebugBadLine(c1ea6ab06280308ee2c2131348b56d31b);
			}
			return null;
		}
	}
}
