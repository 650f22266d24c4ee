/*
 * Applies configuration module data from a cache snapshot or from a configuration-service update
 * to a set of components, and builds a cache snapshot from their current state. Modules are
 * matched to components by model name. Matched modules are applied in the order of their
 * components in the collection, and modules with no matching component are skipped. Each apply and
 * each snapshot locks the collection instance. This keeps these steps from running at the same
 * time as other code that locks the same collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.CoreAdapter
{
	public abstract class CoreBaseConfigurationComponentsHelper<TComponent> where TComponent: IBaseConfigurationComponent
	{
		private readonly ICoreBaseConfigurationStatsInspector _configurationStatsInspector;

		protected abstract ILog Log { get; }

		protected CoreBaseConfigurationComponentsHelper(ICoreBaseConfigurationStatsInspector configurationStatsInspector)
		{
			// Fails at construction, so UpdateComponents never reaches a null inspector when it
			// reports errors and totals.
			_configurationStatsInspector = configurationStatsInspector ?? throw new ArgumentNullException(nameof(configurationStatsInspector));
		}

		/// <summary>
		/// Returns null when there is no cache or when any component has no cached module.
		/// Otherwise it returns the sync status that was stored with the cache.
		/// </summary>
		public CoreConfigurationSyncStatus UpdateComponentsFromCache(CacheConfigurationData cacheData, IReadOnlyCollection<TComponent> components)
		{
			if (cacheData == null)
				return null;

			Log.Debug("Updating components from the cache data ...");

			//Need to process each module except CacheModuleData of a 3-party module that doesn't have a corresponding component
			var orderedModulesData = (from m in cacheData.ModulesData ?? Enumerable.Empty<CacheModuleData>()
				select new { ComponentWithOrder = GetComponentWithOrderByName(m.ModuleName, components), ModuleData = m }
				into mc where mc.ComponentWithOrder.component !=null orderby mc.ComponentWithOrder.order select mc).ToList();

			// Matching and ordering happen before the lock; only the applies and the
			// missing-module check run under it.
			lock (components)
			{
				foreach (var modulesPair in orderedModulesData)
				{
					var moduleData = modulesPair.ModuleData;
					var component = modulesPair.ComponentWithOrder.component;
					var moduleName = moduleData.ModuleName;
					Log.Debug($"Applying cache data for module '{moduleName}' with version={moduleData.Version} ...");
					// Passes true in the argument that UpdateComponents fills from
					// FullModuleDataUpdate.
					component.ApplyModuleData(moduleData.ToLocalModuleData(), true);
					Log.Debug($"Applied cache data for module '{moduleName}'");
				}

				// A component counts as missing when ModulesData is null, because ?.All yields
				// null and null != false, or when no cached module has its model name.
				var missingComponents = components.Where(c => cacheData.ModulesData?.All(cached => c.ModelDescriptor.ModelName != cached.ModuleName) != false).ToList();
				if (missingComponents.Any())
				{
					Log.Warn($"Data for these modules is missing in the cache: {string.Join(", ", missingComponents)}");
					// Modules already applied above stay applied even though the caller receives
					// null.
					return null;
				}

				return cacheData.GetSyncStatus();
			}
		}

		/// <summary>
		/// Applies each update to its matching component, counts the applied modules and stamps the
		/// sync status with the current UTC time.
		/// </summary>
		public CoreConfigurationSyncStatus UpdateComponents(PendingUpdatesResponse updatesResponse, IReadOnlyCollection<TComponent> activeComponents, Guid correlationId)
		{
			if (updatesResponse == null)
				return null;


			//Need to process only static modules in order that configuration services passed to us
			//thus need to ignore dynamic module types and name collisions
			var modulesForUpdate = (from m in updatesResponse.ModuleUpdates
				select new { ComponentWithOrder = GetComponentWithOrderByName(m.ModuleName, activeComponents), Update = m, FullModuleDataUpdate = m.FullModuleDataUpdate }
				into mc where mc.ComponentWithOrder.component != null orderby mc.ComponentWithOrder.order select mc).ToList();

			lock (activeComponents)
			{
				foreach (var data in modulesForUpdate)
				{
					var component = data.ComponentWithOrder.component;
					try
					{
						component.ApplyModuleData(data.Update.ToLocalData(), data.FullModuleDataUpdate);
					}
					catch (Exception e)
					{
						_configurationStatsInspector.ReportError("ApplyModuleDataFailed", "CoreConfiguration", "Failed to process update from configuration service", e,
							new Tuple<string, object>("ModelName", component.ModelDescriptor.ModelName),
							new Tuple<string, object>("ModelRevision", component.ModelDescriptor.ModelRevision.ToString()),
							new Tuple<string, object>("UpdatedObjectsCount", data.Update.UpdatedObjects.Count.ToString()),
							new Tuple<string, object>("CorrelationId", correlationId.ToString()));
						// Rethrowing stops the remaining updates, skips the total and returns no
						// status.
						throw;
					}
				}

				_configurationStatsInspector.AddUpdatedModuleTotal(modulesForUpdate.Count);
			}

			// The status is built outside the lock.
			return new CoreConfigurationSyncStatus(DateTime.UtcNow, updatesResponse.ServerVersion);
		}

		/// <summary>
		/// Produces the snapshot that UpdateComponentsFromCache reads back, with one module entry
		/// per component in collection order.
		/// </summary>
		public CacheConfigurationData GetComponentsCacheData(CoreConfigurationSyncStatus syncStatus, IReadOnlyCollection<TComponent> components)
		{
			lock (components)
			{
				return new CacheConfigurationData
				{
					ModulesData = components.Select(c => c.GetCacheData()).ToList(),
					LastSuccessfulConnectionTimestamp = syncStatus.LastSuccessfulConnectionTimestamp,
					Version = syncStatus.Version
				};
			}
		}

		/// <summary>
		/// The first component whose model name matches wins, paired with its index. For components
		/// [A, B, C], "C" yields (C, 2). When nothing matches, this returns the default tuple,
		/// which the callers' null check drops.
		/// </summary>
		private static (TComponent component, int order) GetComponentWithOrderByName(string moduleName, IReadOnlyCollection<TComponent> components)
		{
			return components.Select((component, i) => (component, order: i)).FirstOrDefault(tp => tp.component.ModelDescriptor.ModelName == moduleName);
		}
	}
}
