/*
 * Runs remote actions for one resource kind. The constructor looks up a base URL for the action
 * type and gets a client that posts arrays of T. Each public method names an action, and RunAction
 * adds that name to the URL and posts the item's Id. Failures are logged and returned as responses
 * rather than thrown.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.ActionServices
{
    public class BaseActionService<T> where T : BaseActions
    {
        protected readonly string _url;
        protected readonly IHorizonClient<T[]> _sender;
        protected readonly log4net.ILog log;
        /// <summary>
        /// The URL is keyed by typeof(T). The three-argument overload lets a caller key the URL by
        /// a different type.
        /// </summary>
        public BaseActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : this(clientProvider, urlProvider, typeof(T))
        {
        }

        public BaseActionService(IClientProvider clientProvider, IUrlProvider urlProvider, Type type)
        {
            log = log4net.LogManager.GetLogger(this.GetType());
            _url = urlProvider.GetUrlInfo(type).Url;
            _sender = clientProvider.GetActionClient<T[]>();
        }

        public Task<Response> Enable(T action) => RunAction(action, "enable");
        public Task<Response> Disable(T action) => RunAction(action, "disable");

        public Task<Response> EnableProvisioning(T action) => RunAction(action, "enable-provisioning");
        public Task<Response> DisableProvisioning(T action) => RunAction(action, "disable-provisioning");

        protected async Task<Response> RunAction(T data, string action)
        {
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                // With action "enable", the request goes to the base URL followed by "/enable".
                var url = $"{_url}/{action}";
                // Only the Id is sent, as the body, in a one-element array.
                var response = await _sender.PostAsync(new Interfaces.DataRequest(url), new[] { data.Id });
                // A failed response is logged and returned unchanged. On success, the log shows
                // the elapsed time and the first returned status_code, if there is one.
                if(response.Failed)
                    log.Error($"Unable to run {action} for {typeof(T)} with id {data.Id} error {response.ErrorCode} {response.Error} ");
                else
                    log.Info($"Action {action} of type {typeof(T)} with id {data.Id} completed in {sw.ElapsedMilliseconds} ms returned code {response.Data?.FirstOrDefault()?.status_code}");
                return response;
            }
            catch(Exception ex)
            {
                log.Error($"Error occurs during running {action} of type {typeof(T)} ",ex);
                // Exceptions become a response with code 500 and the exception message, so callers
                // check the response instead of catching.
                return new Response() { Error = ex.Message, ErrorCode = 500 };
            }
        }
    }
}
