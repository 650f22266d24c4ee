/*
 * Fetches the newest published console version with an anonymous HTTP GET and reads the JSON body
 * into a private wire type. It then turns that into a LatestVersionResponse holding a parsed
 * Version and the download link. The mapping and version parsing run inside GetLatestVersionData's
 * try block, so their failures are logged there too before being rethrown.
 */
using System;
using System.IO;
using System.Net;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.Login.LatestVersion
{

    /// <summary>
    /// This service fetch the latest version available via direct HTTP request (no credentials involved).
    ///  The expected response content is a JSON object holding the "GAed_Version" and "Console" (download link) fields.
    /// </summary>
    public class LatestVersionHttpService : ILatestVersionService
    {
        private const string URL = "https://www.vendor.example/latest-agent-console/";
        private const string METHOD = "GET";
        /// <summary>
        /// Set as the request's Content-Type header; the reply body is parsed as JSON whatever
        /// headers it carries.
        /// </summary>
        private const string CONTENT_TYPE = "application/json";

        public LatestVersionHttpService()
        {
        }

        #region Logging

        private static readonly ILog LOG = LogManager.GetLogger("NewVersionFetcherFromWeb");

        #endregion


        /// <summary>
        /// Returns null when the server answers with a status other than 200 OK; an exception from
        /// the request, read, JSON or version parsing is logged with its message and thrown again
        /// to the caller.
        /// </summary>
        public LatestVersionResponse GetLatestVersionData()
        {
            try
            {
                WebRequest request = WebRequest.Create(URL);
                request.Method = METHOD;
                request.ContentType = CONTENT_TYPE;

                RemoteVersionData response;
                // The using blocks dispose the response and its stream before mapping starts, even
                // when deserialization throws.
                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        return null;
                    }

                    using (var stream = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        // With the serializer defaults, unknown JSON fields are ignored and a
                        // missing field leaves its property null.
                        response = JsonConvert.DeserializeObject<RemoteVersionData>(stream.ReadToEnd());
                    }
                }
                
                var latestVersionResponse = MapToDomainModel(response);
                LOG.DebugFormat("LatestVersionResponse: Console-{0} , Version-{1}.", latestVersionResponse.ConsoleDownloadLink, latestVersionResponse.Version);

                return latestVersionResponse;
            }
            catch (Exception e)
            {
                LOG.ErrorFormat("Error fetching new version, msg-{0}.", e.Message);
                throw e;
            }
        }

        private LatestVersionResponse MapToDomainModel(RemoteVersionData response)
        {
            var latestVersionResponse = new LatestVersionResponse();
            var version = ConvertGettingAVersionOfficialFileNameToVersionObject(response.Version);
            latestVersionResponse.Version = version;
            latestVersionResponse.ConsoleDownloadLink = response.Console;
            return latestVersionResponse;
        }

        /// <summary>
        /// Strips every leading 'v' and parses the rest, so "v2.4.1" becomes Version 2.4.1; text
        /// that is not two to four dot-separated numbers makes the Version constructor throw.
        /// </summary>
        private Version ConvertGettingAVersionOfficialFileNameToVersionObject(string version)
        {
            version = version.TrimStart('v');
            return new Version(version);
        }

        private class RemoteVersionData
        {
            [JsonProperty("GAed_Version")]
            public string Version { get; set; }
            [JsonProperty("Console")]
            public string Console { get; set; }
        }
    }
}
