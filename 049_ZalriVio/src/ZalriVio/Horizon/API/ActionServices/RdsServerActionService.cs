/*
 * Enables or disables an RDS server by read-modify-write. The service fetches the server's action
 * object from the RdsServerActions URL, sets its enabled flag and posts the whole object back to
 * the same URL. Two clients are kept because the GET yields a single object, while the POST is
 * typed to return an array.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using ZalriVio.Horizon.API.Rest;
using log4net;
using System;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.ActionServices
{
	public class RdsServerActionService : IRdsServerActionService
	{
		protected readonly string _url;
		protected readonly IHorizonClient<RdsServerActionObject> _client;
		protected readonly IHorizonClient<RdsServerActionObject[]> _sender;
		protected readonly ILog log;

		public RdsServerActionService(IClientProvider clientProvider, IUrlProvider urlProvider)
		{
			// _url is a format string whose {0} placeholder receives the server id in
			// GetObjectRequest.
			_url = urlProvider.GetUrlInfo(typeof(RdsServerActions)).Url;
			_client = clientProvider.GetActionClient<RdsServerActionObject>();
			_sender = clientProvider.GetActionClient<RdsServerActionObject[]>();

			log = LogManager.GetLogger(GetType());
		}

		private DataRequest GetObjectRequest(string id, bool update = false)
		{
			// Update is true only for the request built in SendData; fetches leave it false.
			return new DataRequest(String.Format(_url, id)) { Update = update };
		}

		public async Task<Response> Enable(RdsServerActions action)
		{
			DataResponse<RdsServerActionObject> response = await GetData(action.Id);

			// A failed fetch, or one with no data, returns the fetch response itself. The caller
			// sees the read result and no post is sent.
			if (response.Failed || response.Data == null)
			{
				return response;
			}

			response.Data.enabled = true;

			return await SendData(action, response.Data);
		}

		public async Task<Response> Disable(RdsServerActions action)
		{
			var response = await GetData(action.Id);

			if (response.Failed || response.Data == null)
			{
				return response;
			}

			// Only the enabled flag is changed; every other fetched field is posted back exactly
			// as read.
			response.Data.enabled = false;

			return await SendData(action, response.Data);
		}

		private async Task<DataResponse<RdsServerActionObject>> GetData(string id)
		{
			DataRequest request = GetObjectRequest(id);
			DataResponse<RdsServerActionObject> data = await _client.GetAsync(request);

			// A failure is only logged here; Enable and Disable decide what to return.
			if (data.Failed)
			{
				log.Error("Unable to fetch rds server action data ");
			}

			return data;
		}

		private Task<DataResponse<RdsServerActionObject[]>> SendData(RdsServerActions data, RdsServerActionObject request)
		{
			DataRequest req = GetObjectRequest(data.Id, true);

			return _sender.PostAsync(req, request);

		}
	}
}
