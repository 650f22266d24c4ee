/*
 * Fetches license data for an organization from a license service over HTTP and wraps every
 * outcome in a DexOperationResult instead of throwing. GetLicenseAsync first resolves the service
 * base URL from the current session's organization services map and checks it and the org id. It
 * then hands off to GetLicense, which builds the endpoint URL, sends a GET through a lazily
 * created shared HttpClient and turns the JSON body into DexLicenseData. The base URL field is
 * shared state: it is filled on the first successful lookup and also decides which proxy the
 * HttpClient is built with.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.LicenseManager
{
    public class DexLicenseManager
    {
        private const string GET_LICENSE_BY_CORE_ORG_ID = "GetLicenseByCoreOrgId";
        private const string X_CU_REQUEST_ID = "cu-request-id";
        private static readonly ILog logger = LogManager.GetLogger(typeof(DexLicenseManager));


        /// <summary>
        /// Stays null until InitServiceUrl finds the entry in the session; GetLicenseAsync retries
        /// the lookup on each call while it is still empty.
        /// </summary>
        private string CoreLicenseProxyServiceUrl = null;
        /// <summary>
        /// Created once per manager and reused for every request; its proxy is fixed from the base
        /// URL known at the moment of creation.
        /// </summary>
        private HttpClient _httpClient;
        private readonly object _httpClientLock = new object();


        private HttpClient GetHttpClient()
        {
            // Fast path without the lock once the client exists; the second null check inside the
            // lock keeps two concurrent first callers from each building a client.
            if (_httpClient != null)
            {
                return _httpClient;
            }

            lock (_httpClientLock)
            {
                if (_httpClient == null)
                {
                    var handler = new HttpClientHandler
                    {
                        UseProxy = true,
                        Proxy = ResolveProxy(CoreLicenseProxyServiceUrl)
                    };

                    _httpClient = new HttpClient(handler);
                }
            }

            return _httpClient;
        }

        /// <summary>
        /// Returns null when there is no URL, no controller, or the lookup throws; with UseProxy
        /// set, a null Proxy leaves the handler on the default system proxy.
        /// </summary>
        private static IWebProxy ResolveProxy(string proxyServiceUrl)
        {
            if (string.IsNullOrEmpty(proxyServiceUrl))
            {
                return null;
            }

            try
            {
                var controller = CalnoRix.Core.Services.WebServicesController.Controller;
                return controller?.ApplyProxySettings(proxyServiceUrl);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to resolve proxy settings for the license call. Falling back to default proxy.", ex);
            }

            return null;
        }

        public async Task<DexOperationResult<DexLicenseData>> GetLicenseAsync(string orgId)
        {
            DexOperationResult<DexLicenseData> ret;

            // The URL is checked before orgId, so a missing service URL is reported even when
            // orgId is also empty; both failures return BadRequest without any network call.
            if (string.IsNullOrEmpty(CoreLicenseProxyServiceUrl))
            {
                InitServiceUrl();
            }

            if (string.IsNullOrWhiteSpace(CoreLicenseProxyServiceUrl))
            {
                logger.Error($"GetLicenseDataFromDex: failed to get '{nameof(CoreLicenseProxyServiceUrl)}' from service discovery");

                return new DexOperationResult<DexLicenseData>
                {
                    IsSuccess = false,
                    ErrorMessage = $"'{nameof(CoreLicenseProxyServiceUrl)}' is empty",
                    StatusCode = HttpStatusCode.BadRequest,
                };

            }

            if (string.IsNullOrWhiteSpace(orgId))
            {
                logger.Error($"GetLicenseDataFromDex called with null or empty orgId.");

                return new DexOperationResult<DexLicenseData>
                {
                    IsSuccess = false,
                    ErrorMessage = "Organization ID is null or empty.",
                    StatusCode = HttpStatusCode.BadRequest,
                };

            }

            ret = await GetLicense(orgId);
            return ret;
        }

        /// <summary>
        /// Stricter than IsSuccess alone: a GetLicense result with IsSuccess true but status 204
        /// returns false here, since only 200 counts.
        /// </summary>
        public static bool IsSuccessOperationResult<T>(DexOperationResult<T> result)
        {
            return result.IsSuccess && result.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// With base URL B and orgId 42 this yields B/GetLicenseByCoreOrgId/42; the empty string
        /// signals a missing base URL, which GetLicense checks for.
        /// </summary>
        private string BuildGetLicenseUrl(string orgId)
        {
            if (string.IsNullOrEmpty(CoreLicenseProxyServiceUrl))
            {
                return string.Empty;
            }

            return $"{CoreLicenseProxyServiceUrl}/{GET_LICENSE_BY_CORE_ORG_ID}/{orgId}";
        }

        
        private void InitServiceUrl()
        {
            if (string.IsNullOrEmpty(CoreLicenseProxyServiceUrl))
            {
                CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session = 
                    CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current;
                if (session == null)
                {
                    logger.Error("Failed to find the current session");
                    return;
                }

                // Writes straight into the field through out, so a successful lookup caches the
                // URL for all later calls on this manager.
                if (!session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("CoreLicenseProxyServiceUrl", out CoreLicenseProxyServiceUrl))
                {
                    logger.Error("Failed to retrieve the license service URL from organization context.");
                }
            }
        }

        private async Task<DexOperationResult<DexLicenseData>> GetLicense(string orgId)
        {
            // A fresh id per call is sent in the cu-request-id header and returned in every result
            // after the URL check, so a caller can match a result to the request sent.
            string requestId = Guid.NewGuid().ToString();
            var endpointUrl = BuildGetLicenseUrl(orgId);

            if (string.IsNullOrEmpty(endpointUrl))
            {
                return new DexOperationResult<DexLicenseData>
                {
                    IsSuccess = false,
                    ErrorMessage = "License service URL is empty.",
                    StatusCode = HttpStatusCode.BadRequest,
                };
            }

            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, endpointUrl))
                {
                    request.Headers.Add(X_CU_REQUEST_ID, requestId);

                    var response = await GetHttpClient().SendAsync(request);

                    logger.Debug($"GetLicenseData response status: {response.StatusCode}");

                    // Any 2xx status counts here, so the body is deserialized and the response's
                    // own status is kept; other statuses return IsSuccess false carrying that
                    // status.
                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();

                        logger.Debug($"GetLicenseDataFromDex received JSON content ==> {json}");

                        var data = JsonConvert.DeserializeObject<DexLicenseData>(json);

                        return new DexOperationResult<DexLicenseData>
                        {
                            IsSuccess = true,
                            Result = data,
                            StatusCode = response.StatusCode,
                            RequestId = requestId
                        };
                    }

                    logger.Error($"GetLicenseData call failed. Status: {response.StatusCode}");

                    return new DexOperationResult<DexLicenseData>
                    {
                        IsSuccess = false,
                        ErrorMessage = $"Call failed with status code {response.StatusCode}.",
                        StatusCode = response.StatusCode,
                        RequestId = requestId
                    };
                }
            }
            catch (Exception ex)
            {
                // Send, read and JSON deserialization errors all end here and are reported as
                // InternalServerError rather than propagated to the caller.
                logger.Error("Exception occurred in GetLicenseData", ex);

                return new DexOperationResult<DexLicenseData>
                {
                    IsSuccess = false,
                    ErrorMessage = $"Exception: {ex.Message}",
                    StatusCode = HttpStatusCode.InternalServerError,
                    RequestId = requestId
                };
            }
        }
    }
}
