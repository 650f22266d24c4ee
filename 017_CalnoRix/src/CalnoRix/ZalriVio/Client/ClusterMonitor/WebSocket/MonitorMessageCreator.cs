/*
 * Builds and parses the string-payload messages used by the cluster monitor's websocket
 * connection. It identifies this monitor by a site key and the local node ID. The site key is
 * resolved on every access: outside independent-site mode it is the current organization ID, and
 * inside that mode it is the local node's site prefixed to the organization ID. Handshake
 * properties, identifiers, and register and unregister messages all carry this same identity.
 * Errors are wrapped in MonitorSolveMessage with a status code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;

using ZalriVio.WebSocket;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.WebSocket
{
    public class MonitorMessageCreator : IMessageCreator<string>
    {
        private readonly MonitorCluster cluster;
        public MonitorMessageCreator(MonitorCluster cluster)
        {
            this.cluster = cluster;
        }

        private string monitorId
        {
            get
            {
                // Falls back to the empty Guid string when the cluster, the local node or its ID
                // is null, so the identity always has a value.
                return cluster?.LocalNode?.ID ?? Guid.Empty.ToString();
            }
        }

        /// <summary>
        /// Under the key "orgId" it sends siteId, which equals the organization ID only outside
        /// independent-site mode.
        /// </summary>
        public Dictionary<string, string> CreateHandshakeProperties(string channelType)
        {
            return new Dictionary<string, string>
            {
                { "orgId", siteId },
                { "monitorId", monitorId }
            }; 
        }

        #region IMessageCreator<string> Members
        private string orgId
        {
            get
            {
                // Falls back to the empty Guid string when there is no current session or
                // organization context.
                return ZalriVioSession.Current?.OrganizationContext?.Organization.OrganizationId.ToString() ?? Guid.Empty.ToString();
            }
        }

        private string siteId
        {
            get
            {
                // The setting is looked up on each call rather than cached. Example: in
                // independent mode with SiteId "East", the result is "east@" followed by the
                // organization ID.
                var isIndependentSite = ServiceDirector.GetService<IAdvancedSettingsComponent>().Object.IsIndependentSiteMode;

                if (!isIndependentSite)
                    return orgId;
                else
                    return cluster.LocalNode.SiteId.ToLowerInvariant() + "@" + orgId;
            }
        }

        public IMessage<string> CreateError(Exception ex)
        {
            // The status code comes from the exception's ErrorCode for the two known exception
            // types and is 500 for all others. The message text is placed into the payload as it
            // is.
            if (ex is MonitorSolveException)
            {
                return new MonitorSolveMessage<string>
                {
                    payload = "{error:\"" + ex.Message + "\" }",
                    statusCode = ((MonitorSolveException)ex).ErrorCode
                };
            }
            else if (ex is WebSocketException)
            {
                return new MonitorSolveMessage<string>
                {
                    payload = "{error:\"" + ex.Message + "\" }",
                    statusCode = ((WebSocketException)ex).ErrorCode
                };
            }
            else
            {
                return new MonitorSolveMessage<string>
                {
                    payload = "{error:\"" + ex.Message + "\" }",
                    statusCode = 500
                };
            }
        }

        /// <summary>
        /// Returns an anonymous object, so its property names become the serialized keys; register
        /// and unregister messages reuse this same shape.
        /// </summary>
        public object CreateIdentifier(string channelType)
        {
            return new { orgId = this.siteId, monitorId = this.monitorId, type = channelType };
        }

        /// <summary>
        /// A null source yields an empty payload; statusCode stays 0 and requestId stays null.
        /// </summary>
        public IMessage<string> CreateMessage(object from)
        {
            return new MonitorSolveMessage<string>
            {
                payload = from?.ToString() ?? ""
            };
        }

        public object CreateRegisterMessage(string channelType)
        {
            return this.CreateIdentifier(channelType);
        }

        public object CreateUnregisterMessage(string channelType)
        {
            return this.CreateIdentifier(channelType);
        }
        #endregion

        public string GetMessageChannelType(object from)
        {
            var messageObject = JObject.FromObject(from).ToObject<MonitorSolveMessage<string>>();
			// The channel type returned is the constant "query".
			return "query";
        }
        #region IMessageCreator<string> Members

        /// <summary>
        /// Round-trips through JObject so any object whose property names match statusCode, payload
        /// and requestId maps onto the message.
        /// </summary>
        public IMessage<string> GetMessage(object from)
        {
            return JObject.FromObject(from).ToObject<MonitorSolveMessage<string>>();
        }

        #endregion

        #region IMessageCreator<string> Members


        /// <summary>
        /// Uses JsonConvert, so the error text is escaped, giving a payload like
        /// {"error":"...","errorCode":404}. The status code is set to the same value.
        /// </summary>
        public IMessage<string> CreateError(string errMsg, int errCode)
        {
            var errObj = new ErrorPayload
            {
                error = errMsg,
                errorCode = errCode
            };

            var errString = JsonConvert.SerializeObject(errObj);

            return new MonitorSolveMessage<string>()
            {
                payload = errString,
                statusCode = errCode
            };
        }

        #endregion

        /// <summary>
        /// Used only as the shape to serialize; its lowercase property names become the JSON keys.
        /// </summary>
        private struct ErrorPayload
        {
            public string error { get; set; }
            public int errorCode { get; set; }
        }
    }
}
