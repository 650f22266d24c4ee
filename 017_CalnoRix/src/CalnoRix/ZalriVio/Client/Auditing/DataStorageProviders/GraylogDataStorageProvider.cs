using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Auditing.Interfaces;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Core.Auditing;


namespace CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders
{
    public partial class GraylogDataStorageProvider : IAuditingDataStorageProvider
    {
        #region Members
        private readonly IWebClient m_webclient;
        private bool m_enabled;
        // taken out of the common loggers. We don't need to complicate.
        /// <summary>
        /// I will refrain from passing a logger since I do not want the client to know what I am using yet.
        /// </summary>
        private readonly ILog m_logger = LogManager.GetLogger("GraylogDataStorageProvider");
        #endregion

        #region Constructor
        public GraylogDataStorageProvider(IWebClient webclient)
        {
            m_webclient = webclient;
        }
        #endregion

        #region IAuditingDataStorageProvider Members
        public string TypeName
        {
            get { return "GraylogDataStorageProvider"; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public async Task<bool> Commit(AuditEntry auditingDataModel)
        {
            try
            {
                // Passing the dictionary form routes the entry through MergeDictionary, so each of
                // its fields becomes a separate "_" field.
                return await Send(auditingDataModel.Activity, null, auditingDataModel.ToDictionary(false)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);

                return false;
            }
        }

        public void Dispose()
        {
            // This provider disposes the web client it was given, so the client must not be shared
            // after disposal.
            m_webclient.Dispose();
        }
        #endregion

        #region helpers
        /// <summary>
        /// Send message is an async operation that sends a json formatted as following.
        /// {
        ///     "version":"1.1",
        ///     "host":*hostname*,
        ///     "short_message":*shortMessage*,
        ///     "_data":...
        /// }
        /// Quoting a GrayLog property convention
        //  Additional field names must be prefixed with an underscore character.
        //  Passing fields without a leading underscore or using other reserved names will cause errors. 
        //  (Not all SDKs enforce underscore usage but it is required for all of Graylogs reserved
        //  fields(such as id) and avoids clashes with future field names.
        /// </summary>
        public async Task<bool> Send(string shortMessage, string fullMessage = null, object data = null,
            Exception ex = null)
        {
            // A missing session, context or org info leaves the URL null, which only affects log
            // text; an absent "CentralizedAuditing" key throws here, outside the try, so Commit
            // catches it and returns false.
            string graylogUrl = ZalriVioSession.Current?.OrganizationContext?.OrgInfo?.ServicesUrl["CentralizedAuditing"];
            try
            {
                var message = new Dictionary<string, object>();
                message["version"] = "1.1";
                message["host"] = Environment.MachineName;
                message["short_message"] = shortMessage;
                if (!string.IsNullOrWhiteSpace(fullMessage))
                    message["full_message"] = fullMessage;
                // Whole seconds only, e.g. 1.9 s past an epoch second is truncated to 1.
                message["timestamp"] = UnixTimestampFromDateTime(DateTime.UtcNow);

                // got to deal with the various types of data!
                if (data is string)
                    message["_data"] = data;
                else if (data is IDictionary)
                {
                    // Keys get a "_" prefix so they land as additional fields; entries with null
                    // values are skipped.
                    var aDict = data as IDictionary;
                    MergeDictionary(message, aDict, "_");
                }
                else if (data is IEnumerable)
                    message["_values"] = data;
                else if (data != null)
                    MergeObject(message, data, "_");

                // This runs after the data merge, so an "_OrganizationId" supplied by the caller
                // is kept and the session value is only a fallback.
                CheckOrgId(message);

                // to make sure we get all the exception deets, we send them too.
                if (ex != null)
                {
                    var ePrefix = "";
                    // Each level deeper adds "inner." to the prefix, so the first inner exception
                    // writes "_ex.inner.msg" and the next "_ex.inner.inner.msg".
                    for (Exception e = ex; e != null; e = e.InnerException)
                    {
                        message[String.Concat("_ex.", ePrefix, "msg")] = e.Message;
                        foreach (var d in e.Data.Keys)
                        {
                            // A null data key becomes "(null)"; two keys with the same text on one
                            // level overwrite each other, the later one kept.
                            message[("_ex." + ePrefix + "data." + (d?.ToString() ?? "(null)"))] = e.Data[d];
                        }
                        ePrefix = "inner." + ePrefix;
                    }

                    // The full text covers the whole chain, stack traces included, in addition to
                    // the per-level fields above.
                    message["_ex.full"] = ex.ToString();
                }

                m_logger.Info("Sending a message to GrayLog. Details length: " + GetDataLength(message) +
                              ". GrayLog URL: <" + graylogUrl + ">.");

                // wait for the webclient to complete the send task.
                string json = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.None);
                // The result of the post decides the return value; exceptions from serialization
                // or posting are logged and give false.
                return await m_webclient.CompressJsonAndPost("", json, escapeUnicode:true).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                m_logger.Error("failed to report to " + graylogUrl, e);
                return false;
            }
        }


        private static string GetDataLength(IReadOnlyDictionary<string, object> data)
        {
            // Only the length of "_Details" is logged, never its content, so the log line stays
            // short.
            if (!data.TryGetValue("_Details", out var details))
            {
                return "<N/A>";
            }
            if (details == null)
            {
                return "<null>";
            }
            return details.ToString().Length.ToString();
        }

        private void MergeDictionary(Dictionary<string, object> target, IDictionary dict, string prefix = "")
        {
            foreach (var key in dict.Keys)
            {
                if (dict[key] == null) continue;
                target[prefix + key] = dict[key];
            }
        }

        /// <summary>
        /// Only non-null public instance properties are copied, each under its name with the
        /// prefix, e.g. Id becomes "_Id".
        /// </summary>
        private static void MergeObject(IDictionary<string, object> target, dynamic source, string prefix = "")
        {
            foreach (PropertyInfo prop in source.GetType().GetProperties())
            {
                var propValue = prop.GetValue(source);
                if (propValue != null)
                {
                    target[prefix + prop.Name] = propValue;
                }
            }
        }

        private static long UnixTimestampFromDateTime(DateTime date)
        {
            // DateTime.UtcNow is already UTC, so ToUniversalTime leaves it unchanged here.
            return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private void CheckOrgId(Dictionary<string, object> message)
        {
            bool containsOrgId = message.ContainsKey("_OrganizationId");
            if (!containsOrgId)
            {
                // Unlike the URL lookup, this chain has no null checks, so a missing session or
                // organization throws and Send reports false.
                var guid = ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId;
                m_logger.Error($"OrganizationId in the GrayLog AuditEntry is absenсe. It will be inserted with value: {guid}" +
                               $" Activity: {Convert(message, "_Activity")}, ActionId: {Convert(message, "_ActionId")}, Origin: {Convert(message, "_Origin")}");
                message[("_OrganizationId")] = guid;
            }
        }

        private string Convert(Dictionary<string, object> message, string dictKey)
        {
            if (!message.TryGetValue(dictKey, out var value))
            {
                return string.Empty;
            }
            
            // A key present with a null value throws here, and CheckOrgId then fails the whole
            // send.
            return value.ToString();
        }
        #endregion
    }
}
