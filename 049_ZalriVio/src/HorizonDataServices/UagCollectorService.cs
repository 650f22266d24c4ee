/*
 * Builds one UagRecord per configured gateway by combining monitor gateway data from the stats
 * service with four per-gateway queries: stats, system config, admin users and edge services.
 * Every query is started before anything is awaited, so they all run concurrently. Query results
 * are matched back to gateways by their position in the settings list, and monitor data is matched
 * by address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.CollectorServices;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Uag;
using ZalriVio.Horizon.API.Uag.Contracts;

namespace HorizonDataServices
{
    internal class UagCollectorService : CollectorServiceBase<UagRecord>
    {
        private readonly IStatsDataService _monitorGatewayCollectorService;
        private readonly IGatewayQueries _uagGatewayHelper;
        private readonly ConnectionSetting _connectionSetting;

        public UagCollectorService(IServiceDirector serviceDirector, ConnectionSetting connectionSetting) : base(serviceDirector)
        {
            _monitorGatewayCollectorService = serviceDirector.GetService<IStatsDataService>();
            _uagGatewayHelper = serviceDirector.GetService<IGatewayQueries>();
            _connectionSetting = connectionSetting ?? throw new ArgumentNullException(nameof(connectionSetting));
        }


        protected override async Task<IEnumerable<UagRecord>> GetRecordsInternal()
        {            
            var gatewaySettings = _connectionSetting.UagSettings.Gateways;

            // Started first so the monitor data fetch overlaps with the per-gateway calls below.
            var monitorGatewayDataTask = _monitorGatewayCollectorService.GetAllRecords();

            //Uag contracts begin here
            var statsTaskList = gatewaySettings.Select(GetUagGatewayStats).ToList();
            // Each list is filled in the same gateway order, so index i in any list belongs to the
            // i-th gateway.
            var configTaskList = gatewaySettings.Select(GetSystemConfig).ToList();
            var adminUsersTaskList = gatewaySettings.Select(GetAdminUsersConfig).ToList();
            var edgeServiceTaskList = gatewaySettings.Select(GetEdgeServiceConfig).ToList();

            // If any task faults, this await throws and no records are returned.
            await Task.WhenAll(new Task[] { monitorGatewayDataTask}.Concat(statsTaskList).Concat(configTaskList).Concat(adminUsersTaskList).Concat(edgeServiceTaskList));

            var allMonitorGateways = await monitorGatewayDataTask;
            // Entries with an empty address are dropped. Duplicates keep the first seen, so two
            // entries with address "a" yield one dictionary value, the earlier one.
            var monitorGatewayDataDictionary = allMonitorGateways.Where(p => !string.IsNullOrEmpty(p.Address)).GroupBy(p => p.Address)
                .ToDictionary(p => p.Key, p => p.First());

            var result = new List<UagRecord>();
            // The index pairs each gateway with its tasks from the four lists.
            foreach (var (gateway, i) in gatewaySettings.Select((g, i) => (g, i)))
            {
                var currentRecord = new UagRecord
                {
                    Id = gateway.Id,
                    Name = gateway.Name,
                    Address = gateway.Address,
                    MonitorGatewayData = monitorGatewayDataDictionary.TryGetValue(gateway.Address, out var value) ? value : null
                };
                // These tasks already finished at the WhenAll above, so each await just reads its
                // result.
                currentRecord.Stats = await statsTaskList[i];
                currentRecord.SystemConfig = await configTaskList[i];
                // A null response leaves AdminUsers null instead of throwing; the same holds for
                // EdgeServiceSettings.
                currentRecord.AdminUsers = (await adminUsersTaskList[i])?.AdminUsersList;
                currentRecord.EdgeServiceSettings = (await edgeServiceTaskList[i])?.EdgeServiceSettingsList;
                result.Add(currentRecord);
            }
            return result;
        }

        protected override List<Task> GetAdditionalInfoTasks(UagRecord record)
        {
            // No follow-up tasks are scheduled per record.
            return new List<Task>();
        }

        /// <summary>
        /// Passing CancellationToken.None means these gateway calls cannot be cancelled from this
        /// class.
        /// </summary>
        Task<UagStatsResponse> GetUagGatewayStats(GatewaySettings x) => _uagGatewayHelper.GetUagStats(x, CancellationToken.None);
        Task<SystemConfigResponse> GetSystemConfig(GatewaySettings x) => _uagGatewayHelper.GetSystemConfig(x, CancellationToken.None);
        Task<AdminUsersResponse> GetAdminUsersConfig(GatewaySettings x) => _uagGatewayHelper.GetAdminUsers(x, CancellationToken.None);
        Task<EdgeServiceResponse> GetEdgeServiceConfig(GatewaySettings x) => _uagGatewayHelper.GetEdgeServices(x, CancellationToken.None);
    }
}
