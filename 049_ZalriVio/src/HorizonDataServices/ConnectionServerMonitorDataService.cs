/*
 * Looks up connection-server health records by server name, on top of the generic REST data
 * service. Each call fetches the full record set through the inherited GetAll. Matching records
 * are then converted with the converter that the constructor passes to the base. GetRecordByKey
 * returns one record or null. GetRecordDictionary builds a map keyed by name and returns an empty
 * map when the fetch fails.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonDataServices {
    class ConnectionServerMonitorDataService : DataService<ConnectionHealthInfo, ConnectionServerMonitorInfo>, IKeyedRecordService, ZalriVio.Horizon.API.IDataService<ConnectionHealthInfo> {
        private static readonly ILog _logger = LogManager.GetLogger("ZalriVio.Horizon.API.ConnectionServerMonitorDataService");

        public ConnectionServerMonitorDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
            : base(clientProvider, urlProvider, new ConnectionServerMonitorConverter()) {
        }

        public async Task<ConnectionHealthInfo> GetRecordByKey(string ServerName) {
            var result = await GetAll();
            if(result.Failed) {
                return null;
            }

            // The name match is exact and case-sensitive, and if several records share a name,
            // only the first in the returned order is used.
            ConnectionServerMonitorInfo infoRecord = result.Data.FirstOrDefault(x => x.Name == ServerName);
            if(infoRecord == null) {
                _logger.Warn("ConnectionServerMonitorInfo not found by name: " + ServerName);

                return null;
            }

            return _converter.Convert(infoRecord);
        }

        public async Task<Dictionary<string, ConnectionHealthInfo>> GetRecordDictionary() {
            var result = await GetAll();
            if(result.Failed) {
                return new Dictionary<string, ConnectionHealthInfo>();
            }

            Dictionary<string, ConnectionHealthInfo> info = new Dictionary<string, ConnectionHealthInfo>();
            foreach(var record in result.Data) {
                ConnectionHealthInfo connectionServerMonitor = _converter.Convert(record);

                if(connectionServerMonitor != null) {
                    if(!string.IsNullOrEmpty(record.Name)) {
                        // Records whose conversion is null or whose name is null or empty are
                        // skipped, and a repeated name overwrites the earlier entry, so the last
                        // record with that name wins.
                        info[record.Name] = connectionServerMonitor;
                    }
                }
            }

            return info;
        }
    }
}
