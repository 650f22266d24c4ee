/*
 * Polls a streaming schema service on a timer and tracks the schema version it reports. Init seeds
 * the version without raising SchemaChangedEvent and starts the timer. Each tick fetches the
 * version using the stored monitor version, org id and JWT, and reports the outcome through a
 * status context. It then assigns the version through the CurrSchemaVersion setter, which raises
 * SchemaChangedEvent only when the value differs. A failed tick keeps the previous version, and
 * Stop clears the stored version.
 */
using ZalriVio.Client.Base;
using ZalriVio.Common.Streaming.Enums;
using ZalriVio.Common.Streaming.Models.Analytics;
using ZalriVio.StreamingSchema.Client;
using ZalriVio.StreamingSchema.Contracts;
using log4net;
using CalnoRix.ZalriVio.Infra;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public partial class SchemaMonitor : TickAtATimeTimerBase, ISchemaMonitor, IDisposable
    {
        public Version CurrSchemaVersion
        {
            get => _currSchemaVersion;
            protected set
            {
                // Version's != compares by value, so the event fires on a real change such as 1.2
                // to 1.3, and not when the service repeats 1.2.
                if (value != _currSchemaVersion)
                {
                    _currSchemaVersion = value;
                    SchemaChangedEvent?.Invoke(CurrSchemaVersion);
                }
            }
        }

        public string SchemaServiceURL => _streamingSchemaClient.ServiceUri.ToString();
        public event Action<Version> SchemaChangedEvent;
        
        private static readonly ILog LOG = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.SchemaMonitor");

        public async Task<Version> GetCurrentSchemaVersionAsync(string monitorVersion, string orgId, string jwt)
        {
            LOG.Info($"GetCurrentSchemaVersion started. monitorVersion={monitorVersion}, orgId={orgId}, curr_schema_version={CurrSchemaVersion}");
            GetSchemaVersionRequest request = new GetSchemaVersionRequest();
            // The JWT is set on the client itself rather than on the request.
            _streamingSchemaClient.Jwt = jwt;
            request.MonitorVer = monitorVersion;
            request.OrgId = orgId;
            var schemaVersionStr = await _streamingSchemaClient.GetSchemaVersion(request);
            // Version.Parse throws on a null or malformed string, such as "1" with no minor part;
            // during a tick this lands in the catch, and the old version is kept.
            var schemaVersion = Version.Parse(schemaVersionStr.Data);
            LOG.Info($"GetCurrentSchemaVersion finished new version={schemaVersion}");
           
            return schemaVersion;
        }

        public bool Init(Version currSchemaVersion)
        {
            try
            {
                // Assigning the field directly sets the starting version without raising
                // SchemaChangedEvent; if Start throws, the failure is logged and false is
                // returned.
                _currSchemaVersion = currSchemaVersion;

                Start();
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to Init", ex);
                return false;
            }

            return true;
        }

        public override void Stop()
        {
            _currSchemaVersion = null;
            base.Stop();
        }

        protected override async Task OnTickAsync(CancellationToken token)
        {
            // The context is opened with the version held before this tick and is disposed on both
            // the success and failure paths.
            using (var context = _splunkLogger.ReportSchemaStatus(_params.MonitorVersion, _params.OrgId.ToString(), _currSchemaVersion))
            {
                try
                {
                    var currSchemaVersion = await GetCurrentSchemaVersionAsync(_params.MonitorVersion, _params.OrgId.ToString(),_params.JWT);
                    
                    context.SetNewSchemaVersion(currSchemaVersion);

                    context.SetStatus("success");
                    
                    // The property setter is used here, not the field, so subscribers are notified
                    // of a change; this happens only after the status is set to success.
                    CurrSchemaVersion = currSchemaVersion;
                }
                catch (Exception ex)
                {
                    LOG.Error($"OnTick failed, monitorVersion={_params.MonitorVersion}," + $" orgId={_params.OrgId}, " + $"curr_schema_version={_currSchemaVersion}", ex);
                    context.SetStatus("failed", ex);
                    // _currSchemaVersion is left as it was, so no event is raised on failure.
                    LOG.Warn($"Keeping last known schema version {_currSchemaVersion} due to schema service error. Streaming will continue with current schema.");
                }
            }
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeat calls return early. The client is disposed only when
            // disposing is true, while base.Dispose runs in either case.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                _streamingSchemaClient?.Dispose();
            }

            base.Dispose();
            disposed = true;
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
