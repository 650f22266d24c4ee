/*
 * Polls a schema service on a timer for the schema version that applies to a monitor version and
 * org. Subscribers are notified when that version changes. Init seeds the known version and starts
 * the timer. Each tick fetches the remote version, reports the outcome to a status logger, and
 * assigns it through the CurrSchemaVersion setter, which raises the change event only when the
 * value differs. On failure the last known version is kept. Stop clears it, and Dispose also
 * disposes the schema client.
 */
using ZalriVio.StreamingSchema;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.StreamingSchema.Contracts;
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Infra;
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Common.Util;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class SchemaMonitor : TickAtATimeTimerBase, ISchemaMonitor
    {
        private readonly StreamingSplunkLogger _schemaStatusReporter = new StreamingSplunkLogger();
        private static readonly ILog _log = LogManager.GetLogger(typeof(SchemaMonitor));

        private Version _currSchemaVersion = new Version();
        private IStreamingSchemaClient schemaServiceClient;
        private readonly SchemaRequestParamsProvider schemaRequestParamProvider;
        private event Action<Version> SchemaChanged;
        private bool disposed = false;

        public SchemaMonitor(
            IStreamingSchemaClient client,
            SchemaRequestParamsProvider requestParamsProvider,
            TimeSpan timeSpan)
            : base((int)timeSpan.TotalMilliseconds, LogManager.GetLogger("CalnoRix.ZalriVio.Client.Cache.SchemaMonitor"))
        {
            schemaServiceClient = client;
            schemaRequestParamProvider = requestParamsProvider;
        }

        /// <summary>
        /// Assigning through this setter, unlike writing the field, fires SchemaChanged. An equal
        /// value fires nothing.
        /// </summary>
        public Version CurrSchemaVersion
        {
            get { return _currSchemaVersion; }
            protected set
            {
                if (value != _currSchemaVersion)
                {
                    _currSchemaVersion = value;
                    SchemaChanged?.Invoke(CurrSchemaVersion);
                }
            }
        }

        /// <summary>
        /// Throws if the client was disposed to null.
        /// </summary>
        public string SchemaServiceURL => schemaServiceClient.ServiceUri.ToString();

        /// <summary>
        /// Forwards handlers to the private event, so outside code can subscribe but cannot raise
        /// it.
        /// </summary>
        public event Action<Version> SchemaChangedEvent
        {
            add => SchemaChanged += value;
            remove => SchemaChanged -= value;
        }

        /// <summary>
        /// Sets the JWT on the shared client before every request, so the latest token is used.
        /// schemaVersion.Data is parsed into a Version, and a parse failure throws to the caller.
        /// </summary>
        public async Task<Version> GetCurrentSchemaVersionAsync(string monitorVersion, string orgId, string jwt)
        {
            _log.Info($"GetCurrentSchemaVersion started. monitorVersion={monitorVersion}, orgId={orgId}, curr_schema_version={_currSchemaVersion}");
            var request = new GetSchemaVersionRequest();
            schemaServiceClient.Jwt = jwt;
            request.MonitorVer = monitorVersion;
            request.OrgId = orgId;
            var schemaVersion = await schemaServiceClient.GetSchemaVersion(request);
            var newSchemaVersion = new Version(schemaVersion.Data);
            _log.Info($"GetCurrentSchemaVersion finished new version={newSchemaVersion}");
            return newSchemaVersion;
        }

        /// <summary>
        /// Writes the field directly, so the starting version does not raise SchemaChanged. Returns
        /// false only if Start throws.
        /// </summary>
        public bool Init(Version currSchemaVersion)
        {
            try
            {
                _currSchemaVersion = currSchemaVersion;
                Start();
            }
            catch (Exception ex)
            {
                _log.Error($"Failed to Init", ex);
                return false;
            }
            return true;

        }
        /// <summary>
        /// Clears the known version after stopping, so an Init call is needed before the next run
        /// has a baseline.
        /// </summary>
        public override void Stop()
        {
            _currSchemaVersion = null;
            base.Stop();
        }

        protected override async Task OnTickAsync(System.Threading.CancellationToken token)
        {
            // The reporter is created before the request with the old version, then disposed at
            // the end of the using block after a status is set on either path.
            using (var reporter = _schemaStatusReporter.ReportSchemaStatus(
                schemaRequestParamProvider.MonitorVersion,
                schemaRequestParamProvider.OrgId.ToString(),
                _currSchemaVersion))
            {
                try
                {
                    var remoteSchemaVersion = await GetCurrentSchemaVersionAsync(
                        schemaRequestParamProvider.MonitorVersion,
                        schemaRequestParamProvider.OrgId.ToString(),
                        schemaRequestParamProvider.JWT);

                    reporter.SetNewSchemaVersion(remoteSchemaVersion);
                    reporter.SetStatus("success", null);
                    // Assigned last, so subscribers run only after the success has been recorded.
                    CurrSchemaVersion = remoteSchemaVersion;
                }
                catch (Exception ex)
                {
                    _log.Error($"OnTick failed, monitorVersion={schemaRequestParamProvider.MonitorVersion}," +
                        $" orgId={schemaRequestParamProvider.OrgId}, curr_schema_version={_currSchemaVersion}", ex);

                    // Swallows the exception after reporting it, so the timer keeps ticking and
                    // the next tick retries.
                    reporter.SetStatus("failed", ex);

                    _log.Warn($"Keeping last known schema version {_currSchemaVersion} due to schema service error. Streaming will continue with current schema.");
                }
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops. base.Dispose runs whether or not
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                schemaServiceClient?.Dispose();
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
