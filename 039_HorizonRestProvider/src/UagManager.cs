/*
 * Builds a status snapshot of the gateways that a Horizon client reports. Each gateway's own REST
 * service on port 9443 is queried for monitor statistics and NIC configuration using Basic
 * authentication. All statistics requests run concurrently and finish before the NIC requests
 * start. Per-gateway failures never fail the overall result: the raw response body or exception
 * text is stored instead. The one HttpClient is owned by the instance and released by Dispose.
 */
using HorizonRestProvider.HorizonObjectsData;
using log4net;
using log4net.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace HorizonRestProvider
{
    public sealed class UagManager : IDisposable
    {
        private readonly HttpClient _httpClient;
        private readonly string _uagUsername;
        private readonly string _uagPassword;
        private static readonly ILog s_logger = LogManager.GetLogger(nameof(UagManager));

        public UagManager(string uagUsername, string uagPassword)
        {
            var handler = new HttpClientHandler();
            handler.ServerCertificateCustomValidationCallback = (message, cert2, chain, errors) => { return true; }; // hack: ignore certificate errors
            _httpClient = new HttpClient(handler);
            _uagUsername = uagUsername;
            _uagPassword = uagPassword;
        }

        /// <summary>
        /// Only a failed gateway listing yields IsSuccess false; failures of individual gateway
        /// requests are folded into the returned strings.
        /// </summary>
        public async Task<Result<List<UagServerData>>> GetUag(RestHorizonClient restHorizonClient)
        {
            s_logger.Info($"Getting UAG ...");
            var result = await restHorizonClient.GetGateways();
            if (!result.IsSuccess)
            {
                s_logger.Info($"Failed to get UAG: '{result.ErrorMessage}'");
                // Data is left at its default, so callers must check IsSuccess before reading it.
                return new Result<List<UagServerData>>
                {
                    IsSuccess = false,
                    ErrorMessage = result.ErrorMessage
                };
            }
            s_logger.Info($"Got {result.Data.Count} UAG(s)");

            var uagList = result.Data;
            // Select is lazy, so WhenAll enumerates it and starts every request at once; the
            // result array keeps the order of uagList.
            var getStatisticsTasks = uagList.Select(GetUagStatisticsAsync);
            var getStatisticsResponses = await Task.WhenAll(getStatisticsTasks);

            var getNicsTasks = uagList.Select(GetUagNicsAsync);
            var getNicsResponses = await Task.WhenAll(getNicsTasks);

            // Results are paired by position, e.g. with gateways [A, B], getStatisticsResponses[1]
            // and getNicsResponses[1] both belong to B.
            var allResponses = uagList.Select((uag, index) => GetUagServerData(uag, getStatisticsResponses[index], getNicsResponses[index])).ToList();
            return new Result<List<UagServerData>>
            {
                Data = allResponses,
                IsSuccess = true
            };
        }

        private async Task<string> GetUagStatisticsAsync(GatewayInfoV1 uag)
        {
            // Address is inserted verbatim as the host.
            var uri = new Uri($"https://{uag.Address}:9443/rest/v1/monitor/stats");
            s_logger.Debug($"Getting UAG statistics from {uag.Name} via {uri} ...");
            try
            {
                using (var httpRequest = new HttpRequestMessage(HttpMethod.Get, uri))
                {
                    SetupBasicAuthenticationHeader(httpRequest, _uagUsername, _uagPassword);
                    using (var httpResponse = await _httpClient.SendAsync(httpRequest))
                    {
                        var response = await httpResponse.Content.ReadAsStringAsync();
                        // The full response body is logged only at Verbose level, since it can be
                        // large.
                        s_logger.Logger.Log(null, Level.Verbose, $"UAG statistics response from {uag.Name} via {uri}. Status code: {httpResponse.StatusCode}. Content: '{response}'", null);
                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            s_logger.Warn($"Failed to get UAG statistics from {uag.Name} via {uri}. Status code: {httpResponse.StatusCode}");
                        }
                        // A non-success body is still returned, so callers cannot tell it from a
                        // good response without inspecting the content.
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                s_logger.Warn($"Failed to get UAG statistics from {uag.Name} via {uri}", ex);
                // The exception text takes the place of the response body, keeping the positional
                // pairing in GetUag intact.
                return ex.ToString();
            }
        }

        /// <summary>
        /// Mirrors GetUagStatisticsAsync but targets the NIC configuration endpoint.
        /// </summary>
        private async Task<string> GetUagNicsAsync(GatewayInfoV1 uag)
        {
            var uri = new Uri($"https://{uag.Address}:9443/rest/v1/config/nic");
            s_logger.Debug($"Getting UAG NICs from {uag.Name} via {uri} ...");
            try
            {
                using (var httpRequest = new HttpRequestMessage(HttpMethod.Get, uri))
                {
                    SetupBasicAuthenticationHeader(httpRequest, _uagUsername, _uagPassword);
                    using (var httpResponse = await _httpClient.SendAsync(httpRequest))
                    {
                        var response = await httpResponse.Content.ReadAsStringAsync();
                        s_logger.Logger.Log(null, Level.Verbose, $"UAG NICs response from {uag.Name} via {uri}. Status code: {httpResponse.StatusCode}. Content: '{response}'", null);
                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            s_logger.Warn($"Failed to get UAG NICs from {uag.Name} via {uri}. Status code: {httpResponse.StatusCode}");
                        }
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                s_logger.Warn($"Failed to get UAG NICs from {uag.Name} via {uri}", ex);
                return ex.ToString();
            }
        }

        private static void SetupBasicAuthenticationHeader(HttpRequestMessage httpRequest, string uagUsername, string uagPassword)
        {
            // For example, "admin" and "pw" become "admin:pw", which encodes to "YWRtaW46cHc=".
            // Encoding.ASCII replaces non-ASCII characters with '?', so such credentials would not
            // match.
            var credentials = uagUsername + ":" + uagPassword;
            var base64Credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials));
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Basic", base64Credentials);
        }

        /// <summary>
        /// Copies the gateway's identity fields and attaches the two raw response strings unparsed.
        /// </summary>
        private static UagServerData GetUagServerData(GatewayInfoV1 uag, string statisticsResponse, string nicResponse)
        {
            return new UagServerData
            {
                Id = uag.Id,
                Name = uag.Name,
                Address = uag.Address,
                IsInternal = uag.IsInternal,
                Version = uag.Version,
                Type = uag.Type,
                StatsResponse = statisticsResponse,
                NicResponse = nicResponse,
            };
        }

        /// <summary>
        /// The null-conditional operator makes Dispose tolerate a client that was never assigned.
        /// </summary>
        public void Dispose() => _httpClient?.Dispose();
    }
}
