/*
 * Fetches all records of one type from a subclass, enriches each one, and returns them keyed by
 * record Id for adding to a shared view data object. GetRecords calls GetRecordsInternal, then
 * InitContext, then HandleRecord for each record. Subclasses can override InitContext to call
 * InitMachines or InitServers, so that the pool and farm tables are filled before the per-record
 * tasks read them through GetMachinesByPoolId or GetServersByFarmId. Services are taken from the
 * service director once, at construction, and the code checks each of them for null before use.
 * GetRecords logs failures and reports them to the state manager instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public abstract class CollectorServiceBase<T> : IRecordService<T>, IDataCollectorService
        where T : Record

    {
        private static readonly ILog logPerformace = LogManager.GetLogger("ZalriVio.Horizon.API.Performance");
        protected readonly ILog log;
        private IPodFederationDataService _localPodFederationService;
        private ISiteInfoDataService _siteInfoDataService;
        protected IComputerService _machinesService;
        protected IRdsServerDataService IrdsDataService;
        protected IStateManager _stateManager;
        /// <summary>
        /// Maps a pool id to its machines. It stays null until InitMachines runs, and machines with
        /// an empty pool id are left out.
        /// </summary>
        private Dictionary<string, Computer[]> _computersForPools;
        private Dictionary<string, RDSComputer[]> _serversForFarms;
        private int aggregationStep;

        protected CollectorServiceBase(IServiceDirector serviceDirector)
        {
            serviceDirector.TryGetService(out _stateManager);
            serviceDirector.TryGetService(out _localPodFederationService);
            serviceDirector.TryGetService(out _siteInfoDataService);
            serviceDirector.TryGetService(out _machinesService);
            serviceDirector.TryGetService(out IrdsDataService);
            log = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// GetRecords catches its own failures, so the dictionary added here may be empty or hold
        /// only part of the records.
        /// </summary>
        public async Task Collect(ViewData data)
        {
            var records =
                await GetRecords().ConfigureAwait(false);

            data.AddRecords(records);
        }

        public virtual bool Init(DataCollectorConfiguration configuration)
        {
            return true;
        }

        public virtual async Task<Dictionary<string, T>> GetRecords()
        {
            var stopwatch = Stopwatch.StartNew();

            var records = new Dictionary<string, T>();
            // Counts the records the loop has reached. It is raised before a record is stored, so
            // if an exception leaves the loop the final log reads, for example, 3/4.
            var handled = 0;


            try
            {
                var enumerable = await GetRecordsInternal().ConfigureAwait(false);
                // Only a null result counts as an error. An empty sequence returns an empty
                // dictionary with no error reported.
                if (enumerable == null)
                {
                    log.Error(
                        $"GetRecords of type {typeof(T)} returned empty response no record returned");
                    _stateManager?.CollectionError(typeof(T), "No record returned");
                    return records;
                }

                logPerformace.Debug("Fetch " + typeof(T).Name + " Records took " + stopwatch.ElapsedMilliseconds);

                // Runs only after a fetch that did not return null, and before any record is
                // handled, so the lookup tables are ready for the per-record tasks.
                await InitContext().ConfigureAwait(false);

                foreach (var record in enumerable)
                {
                    handled++;
                    await HandleRecord(record).ConfigureAwait(false);

                    // A later record with the same Id overwrites the earlier one. That leaves
                    // Count below handled without any error.
                    records[record.Id] = record;
                }
            }
            catch (Exception ex)
            {
                log.Error($"GetRecords: Failed to handle all {typeof(T)} objects. Exception: {ex.Message}", ex);
                _stateManager?.CollectionError(typeof(T), ex.Message);
            }
            finally
            {
                stopwatch.Stop();
                logPerformace.Debug(string.Format("Collect {0}/{1} {2} Records took ", records.Count,
                                        handled, typeof(T).Name) +
                                    stopwatch.ElapsedMilliseconds);
            }

            return records;
        }

        protected abstract Task<IEnumerable<T>> GetRecordsInternal();

        /// <summary>
        /// Runs all of the record's extra-info tasks at once and waits for them. Any exception is
        /// logged and swallowed, so GetRecords still stores the record even if its enrichment
        /// partly failed.
        /// </summary>
        private async Task HandleRecord(T record)
        {
            try
            {
                await Task.WhenAll(GetAdditionalInfoTasks(record)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Error($"CollectorServiceBase: Failed to handle one object. Exception: {e.Message}", e);
            }
        }


        protected virtual Task InitContext()
        {
            return Task.CompletedTask;
        }

        protected async Task InitMachines()
        {
            if (_machinesService == null)
                return;

            var machines = await _machinesService.GetAllRecords().ConfigureAwait(false);
            // For example, machines with pool ids p1, p1, p2 and an empty one give {p1: 2
            // machines, p2: 1 machine}. A null result from GetAllRecords leaves the table null,
            // and lookups then return empty arrays.
            _computersForPools = machines?.Where(p => !string.IsNullOrEmpty(p.PoolId))
                .GroupBy(x => x.PoolId)
                .ToDictionary(k => k.Key,
                    v => v.ToArray());
        }

        protected async Task InitServers()
        {
            if (IrdsDataService == null)
                return;

            var servers = await IrdsDataService.GetAllRecords().ConfigureAwait(false);
            _serversForFarms = servers?.Where(p => !string.IsNullOrEmpty(p.FarmId))
                .GroupBy(x => x.FarmId)
                .ToDictionary(k => k.Key,
                    v => v.ToArray());
        }

        protected Computer[] GetMachinesByPoolId(string poolId)
        {
            if (string.IsNullOrEmpty(poolId) || _computersForPools == null)
                return Array.Empty<Computer>();

            // Returns a new copy of the cached array. GetServersByFarmId instead hands back the
            // cached array itself.
            if (_computersForPools.TryGetValue(poolId, out var computers))
                return computers.ToArray();
            else
                return Array.Empty<Computer>();
        }

        protected RDSComputer[] GetServersByFarmId(string farmId)
        {
            if (string.IsNullOrEmpty(farmId) || _serversForFarms == null)
                return Array.Empty<RDSComputer>();

            if (_serversForFarms.TryGetValue(farmId, out var computers))
                return computers;
            else
                return Array.Empty<RDSComputer>();
        }

        /// <summary>
        /// When no pod federation service was found, this returns a null task rather than a task
        /// whose result is null.
        /// </summary>
        protected Task<Pod> GetLocalPod()
        {
            return _localPodFederationService?.GetLocalPod();
        }

        protected Task<SiteInfo> GetSite(string siteId)
        {
            return _siteInfoDataService?.GetRecordById(siteId);
        }

        protected abstract List<Task> GetAdditionalInfoTasks(T record);

        /// <summary>
        /// Only subclasses can set this value. The shown code never reads it.
        /// </summary>
        public int AggregationStep { get => aggregationStep; protected set => aggregationStep = value; }
    }
}
