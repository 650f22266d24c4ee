/*
 * Turns a farm's enabled flag or its automated provisioning flag on or off by reading the farm's
 * current settings, changing that one field and posting the whole settings object back. Each
 * public action calls GetFarmSettings and then SendFarmSettings. Both build their request from one
 * URL template filled with the farm id, and the write sets Update to true. Failures are logged and
 * handed back to the caller as the response.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using ZalriVio.Horizon.API.Rest;
using log4net;

namespace ZalriVio.Horizon.API.ActionServices
{
    public class FarmActionService : IFarmActionService
    {
        protected readonly string _url;
        protected readonly IHorizonClient<FarmsActionObject> _client;
        protected readonly IHorizonClient<FarmsActionObject[]> _sender;
        protected readonly ILog log;

        public FarmActionService(IClientProvider clientProvider, IUrlProvider urlProvider)
        {
            // The id is later put into this template through String.Format, so it fills the {0}
            // placeholder.
            _url = urlProvider.GetUrlInfo(typeof(FarmsActions)).Url;
            _client = clientProvider.GetActionClient<FarmsActionObject>();
            // Kept apart from _client and used only for the POST in SendFarmSettings.
            _sender = clientProvider.GetActionClient<FarmsActionObject[]>();
            log = LogManager.GetLogger(GetType());
        }

        public async Task<Response> Enable(FarmsActions action)
        {
            var farm_data = await GetFarmSettings(action.Id);
            // If the read failed or returned no data, nothing is sent and the read response goes
            // back, so the caller sees the read error.
            if (!farm_data.Failed && farm_data.Data != null)
            {
                farm_data.Data.enabled = true;
                var result = await SendFarmSettings(action, farm_data.Data);
                return result;
            }

            return farm_data;
        }

        public async Task<Response> Disable(FarmsActions action)
        {
            var farm_data = await GetFarmSettings(action.Id);
            if (!farm_data.Failed && farm_data.Data != null)
            {
                farm_data.Data.enabled = false;
                var result = await SendFarmSettings(action, farm_data.Data);
                return result;
            }

            return farm_data;
        }

        public async Task<Response> EnableProvisioning(FarmsActions action)
        {
            var farm_data = await GetFarmSettings(action.Id);
            // Provisioning also needs automated_farm_settings. Without it the read response is
            // returned unchanged, and that response may not be marked Failed even though nothing
            // was sent.
            if (!farm_data.Failed && farm_data.Data != null && farm_data.Data.automated_farm_settings != null)
            {
                farm_data.Data.automated_farm_settings.enable_provisioning = true;
                var result = await SendFarmSettings(action, farm_data.Data);
                return result;
            }
            return farm_data;
        }

        public async Task<Response> DisableProvisioning(FarmsActions action)
        {
            var farm_data = await GetFarmSettings(action.Id);
            if (!farm_data.Failed && farm_data.Data != null && farm_data.Data.automated_farm_settings != null)
            {
                farm_data.Data.automated_farm_settings.enable_provisioning = false;
                var result = await SendFarmSettings(action, farm_data.Data);
                return result;
            }
            return farm_data;
        }

        /// <summary>
        /// Reads and writes go to the same URL and differ only in Update, which is false for reads
        /// by default.
        /// </summary>
        private DataRequest GetSetFarmRequest(string id, bool update = false)
        {
            var result= new DataRequest(String.Format(_url, id))
            {
                Update = update
            };
            return result;
        }

        private async Task<Response> SendFarmSettings(FarmsActions action, FarmsActionObject settings)
        {
            var request = GetSetFarmRequest(action.Id, true);
            var result = await _sender.PostAsync(request, settings);
            if (result.Failed)
            {
                // The failed result is still returned after logging, so callers can check
                // ErrorCode and Error themselves.
                log.Error(String.Format("Unable to run farm action with id {0} error {1} {2} ", action.Id, result.ErrorCode, result.Error));
            }

            return result;
        }

        private async Task<DataResponse<FarmsActionObject>> GetFarmSettings(string id)
        {
            var request = GetSetFarmRequest(id);
            var farmInfo = await _client.GetAsync(request);
            if (farmInfo.Failed)
            {
                // This message leaves out the farm id, and the failed response is still returned
                // for Enable and the other actions to test.
                log.Error("Unable to fetch farm action data ");
            }

            return farmInfo;
        }


    }
}
