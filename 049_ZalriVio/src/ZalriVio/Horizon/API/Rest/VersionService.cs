/*
 * Reads the server version from the connection-server monitor endpoint through IConnection, using
 * a hard-coded path instead of UrlProvider, which itself needs a version to fill its table.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.ResponseObjects;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Rest
{
    public class VersionService : IVersionService
    {
        private readonly IConnection _connection;
        public VersionService(IConnection client)
        {
            _connection = client;
        }
        public async Task<Version> GetVersion()
        {
            var ret = await _connection.QueryData<VersionData>(new DataRequest("/rest/monitor/v3/connection-servers"), new QueryOptions<VersionData> { });
            if (ret.ErrorCode == 0)
            {
                // Only the first server's details.version is used, so "8.14.0" parses to 8.14.0. A
                // non-zero error code, no data or no version gives null, while a string Version
                // cannot parse throws.
                string ver = ret.Data.FirstOrDefault()?.details?.version;
                if(ver != null) { return new Version(ver); }
            }            
            return null;
        }
    }
}
