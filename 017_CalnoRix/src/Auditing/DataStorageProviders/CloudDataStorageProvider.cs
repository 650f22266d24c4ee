/*
 * Sends audit entries to the cloud auditing service as JSON over HTTP POST. The target URL comes
 * from the cloud director at construction and is fetched again whenever the audit settings
 * component raises ObjectUpdated. Dispose removes that subscription. Commit reports success only
 * when the service replies with a JSON status of ok.
 */
using System;
using System.Threading.Tasks;
using Auditing.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace Auditing.DataStorageProviders
{
    public class CloudDataStorageProvider : IAuditingDataStorageProvider, IDisposable
    {
        private readonly IWebClient _webClient;
        private readonly IAuditSettingsComponent _auditSettingsComponent;
        private string _coreAuditingUrl;
        private bool _enabled;


        public CloudDataStorageProvider(IAuditSettingsComponent component, IWebClient webClient)
        {
            _webClient = webClient;
            _auditSettingsComponent = component ?? throw new ArgumentNullException(nameof(component));
            _auditSettingsComponent.ObjectUpdated += OnAuditSettingsUpdated;
            _coreAuditingUrl = CloudDirector.Director.GetAuditingUrl();
        }

        private void OnAuditSettingsUpdated(object sender, ObjectUpdatedEventArgs<AuditSettingsModel> eventArgs)
        {
            // The settings carried by the event are not read; the director is simply asked for the
            // current URL.
            _coreAuditingUrl = CloudDirector.Director.GetAuditingUrl();
        }

        public string TypeName => nameof(CloudDataStorageProvider);

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public async Task<bool> Commit(AuditEntry auditingDataModel)
        {
            var json = JsonConvert.SerializeObject(auditingDataModel);
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            var response = await _webClient.PostData(_coreAuditingUrl, json).ConfigureAwait(false);
            var result = CheckIfResponseSucceed(response);
            return result;
        }

        private bool CheckIfResponseSucceed(string message)
        {
            // Expects a JSON object with a string "status" field. The check ignores case, so "OK"
            // and "Ok" both succeed, while any other value, such as "error", returns false.
            var jsonParse = JsonConvert.DeserializeObject<JObject>(message);
            var status = jsonParse["status"].Value<string>().ToLower();

            if (status != "ok")
            {
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            _auditSettingsComponent.ObjectUpdated -= OnAuditSettingsUpdated;
        }
    }
}
