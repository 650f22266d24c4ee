/*
 * Builds NIC records for every gateway listed in the connection settings. GetRecordsInternal
 * queries all gateways at once through the gateway-queries service taken from the service
 * director. It then flattens each gateway's list into one sequence. Each NIC becomes a record
 * tagged with its gateway's Id and name. No extra per-record tasks are produced.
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

namespace HorizonDataServices
{
    internal class UagNicCollector : CollectorServiceBase<UagNicRecord>
    {
        private readonly IGatewayQueries _gatewayQueries;
        private readonly ConnectionSetting _connectionSetting;
        
        public UagNicCollector(IServiceDirector serviceDirector, ConnectionSetting connectionSetting) : base(serviceDirector)
        {
            _gatewayQueries = serviceDirector.GetService<IGatewayQueries>();
            _connectionSetting = connectionSetting ?? throw new ArgumentNullException(nameof(connectionSetting));
        }
        
        protected override async Task<IEnumerable<UagNicRecord>> GetRecordsInternal()
        {
            // WhenAll waits for every gateway query; if any one throws, the await rethrows and
            // none of the collected records are returned.
            var uagRecords = await Task.WhenAll(_connectionSetting.UagSettings.Gateways.Select(GetNicRecord));

            return uagRecords.SelectMany(items => items);
        }

        /// <summary>
        /// For example, gateway Id "g1" with NIC "eth0" yields a record with Id "g1-eth0" and Name
        /// "eth0".
        /// </summary>
        private async Task<IReadOnlyCollection<UagNicRecord>> GetNicRecord(GatewaySettings gatewaySettings)
        {
            // Passing None means this query cannot be cancelled from here.
            var uagNicResponse = await _gatewayQueries.GetUagNics(gatewaySettings, CancellationToken.None);
            
            // A null response or null list gives that gateway an empty result instead of an
            // exception.
            var nicSettings = uagNicResponse?.NicSettingsList ?? Enumerable.Empty<UagNicData>();

            // For each NIC data, create a corresponding UagNicRecord with relevant information
            return nicSettings
                .Select(data => new UagNicRecord
                {
                    Id = gatewaySettings.Id + "-" + data.Nic,
                    Name = data.Nic,
                    NicData = data,
                    UagId = gatewaySettings.Id,
                    UagName = gatewaySettings.Name,
                })
                .ToList();
        }

        protected override List<Task> GetAdditionalInfoTasks(UagNicRecord record)
        {
            // An empty list means records need no follow-up work after collection.
            return Enumerable.Empty<Task>().ToList();
        }
    }
}
