/*
 * Fetches session analytics from the "sessions" endpoint, asking for a fixed set of fields, and
 * converts the JSON reply into a DataSet of session descriptors. Every failure is logged and
 * yields an empty DataSet rather than an exception. A NotFound error clears Enabled, which
 * AnalyticsClientManager checks before each call.
 */
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using ObviNex.Authentication;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ObviNex.API.Clients.Analytics
{
    public class SessionsAnalyticsClient : AnalyticsClientBase
    {
        private static readonly ILog logger = LogManager.GetLogger("ObviNex.API");
        /// <summary>
        /// Columns requested from the service; GetUri receives them together with the "sessions"
        /// resource name.
        /// </summary>
        readonly List<string> fields = new List<string>
        {
            "SessionKey", "UserName", "MachineName", "Gateway", "Connector", "GatewayConnectorLatency"
        };

        public SessionsAnalyticsClient(TokenProvider tokenProvider, string version=null)
            : base(tokenProvider, version)
        {

        }

        public async Task<DataSet<AnalyticsSessionDescriptor>> GetSessionsAnalytics(IHttpCallDecorator decorator)
        {
            // Starting with an empty set means each failure path returns an empty result, and the
            // finally block can always read Count.
            DataSet<AnalyticsSessionDescriptor> ret = new DataSet<AnalyticsSessionDescriptor>();

            logger.Debug($"GetSessionsAnalytics start");

            try
            {
                string uri = GetUri("sessions", fields);
                logger.Debug($"GetSessionsAnalytics uri={uri}");

                // The response text is parsed as a JSON token and mapped to
                // AnalyticsSessionsDescriptor, whose Value supplies the rows.
                AnalyticsSessionsDescriptor sessions = JToken.Parse(await Get(decorator, MonitorData.EntityType.AnalyticsSessions, uri)).ToObject<AnalyticsSessionsDescriptor>();

                ret = new DataSet<AnalyticsSessionDescriptor>(sessions.Value);
            }
            catch (RESTException logException)
            {
                // NotFound is read as the feature being off for this customer, so Enabled stays
                // false on this instance and no later request is made through the manager.
                if (logException.Code == System.Net.HttpStatusCode.NotFound)
                {
                    logger.Info($"GetSessionsAnalytics This feature is not enabled for CustomerId={CustomerID} error={logException.Message}");
                    this.Enabled = false;
                }
                else
                {
                    logger.Error($"GetSessionsAnalytics exception={logException.Message}");
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including a JSON parse or mapping error, is only logged; the
                // caller still receives the empty set.
                logger.Error($"GetSessionsAnalytics exception={ex.Message}");
            }
            finally
            {
                logger.Debug($"GetSessionsAnalytics finished ret.Count={ret.Count}");
            }

            return ret;
        }

    }

}
