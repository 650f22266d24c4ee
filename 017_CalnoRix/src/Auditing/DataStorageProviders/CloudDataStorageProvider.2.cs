/*
 * Sends audit entries to a cloud endpoint and reports whether the service accepted them. Add
 * serializes an Entry to JSON, posts it through _cloudDataConsumer to _atlPostUrl, and passes the
 * reply text to ParsePostResult, which reads it as a PostResult. The result is true only when the
 * reply carries a true success flag. Dispose releases the licensing plugin when one is held.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema.AuditTrail;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.Data.CloudServices;
using CalnoRix.ZalriVio.Client.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Data;
using CalnoRix.Core.Global;
using CalnoRix.Core.ServiceControllers;
using CalnoRix.Core.Services;

namespace Auditing.DataStorageProviders
{
    public class CloudDataStorageProvider : IAuditingDataStorageProvider, IDisposable
    {
        #region Data Members
        private readonly paClient _paClient;
        private readonly IWebServicesController _wsController;

        private CloudServicesDataConsumer<paClient> _cloudDataConsumer;
        private readonly string _atlPostUrl;
        private And3RDPartyLicensePlugin _licensingPlugin;
        #endregion

        #region pulibc methods
        public async Task<bool> Add(Entry entry)
        {
            var json = JsonConvert.SerializeObject(entry);
            // ConfigureAwait(false) lets parsing continue off the caller's context. Exceptions
            // thrown by PostData are not caught here and reach the caller of Add.
            var res = await _cloudDataConsumer.PostData(_atlPostUrl, json).ConfigureAwait(false);
            return ParsePostResult(res);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns false in three cases: the reply deserializes to null, the success flag is false,
        /// or deserialization throws (logged first). For example, a reply of
        /// {"success":true,"total":1} gives true, while {"success":false,"message":"..."} gives
        /// false.
        /// </summary>
        private bool ParsePostResult(string json)
        {
            try
            {
                var res = (PostResult)JsonConvert.DeserializeObject(json, typeof(PostResult));
                return res != null && res.success;
            }
            catch (Exception e)
            {
                paClient.Log.Error("Error occurred while trying to deserialize return value from Post: " + e.Message);
                return false;
            }
        }

        #endregion

        public void Dispose()
        {
            _licensingPlugin?.Dispose();
        }

        #region inner class
        /// <summary>
        /// Shape of the service's reply. The field names match the JSON keys, and only success
        /// affects the outcome of Add.
        /// </summary>
        private sealed class PostResult
        {
            public bool success;
            public int total;
            public string message;
            public Dictionary<string, object> data;

        }
        #endregion
    }
}
