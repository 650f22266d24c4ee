/*
 * Polls a schema service for the current schema version and raises SchemaChangedEvent when it
 * differs from the held one. Init stores a starting version and starts the timer base, whose
 * OnTickAsync override fetches the version and assigns it through CurrSchemaVersion. Fetch errors
 * are logged and reported, and the last known version is kept. Stop clears the held version, and
 * Dispose releases the schema client before the base.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.StreamingSchema.Contracts;
using CalnoRix.ZalriVio.Client.Streaming.Components.SchemaProvider;
using CalnoRix.ZalriVio.Client.Streaming.Components.SchemaUploader;
using CalnoRix.ZalriVio.Infra;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public partial class SchemaMonitor : TickAtATimeTimerBase, ISchemaMonitor, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SchemaMonitor));

        /// <summary>
        /// Makes Dispose(bool) run its clean-up only once.
        /// </summary>
        bool _disposed = false;
        Version _currSchemaVersion;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first unchanged-version check always reports.
        /// </summary>
        DateTime _lastStatusReport = default(DateTime);
        /// <summary>
        /// Only the setter raises SchemaChangedEvent. Init and Stop write the field directly and
        /// raise nothing.
        /// </summary>
        public Version CurrSchemaVersion  
        {
            get => _currSchemaVersion;
            protected set
            {
                // Version's == compares by value, so re-assigning an equal version such as 1.2
                // over 1.2 raises no event.
                if (value == _currSchemaVersion)
                    return;

                _currSchemaVersion = value;
                SchemaChangedEvent?.Invoke(CurrSchemaVersion);
            }
        }
        public string SchemaServiceURL => _schemaClient.ServiceUri.ToString();
        public event Action<Version> SchemaChangedEvent;

        public async Task<Version> GetCurrentSchemaVersionAsync(string monitorVersion, string orgId, string jwt)
        {
            Log.Info($"GetCurrentSchemaVersion started. monitorVersion={monitorVersion}, orgId={orgId}, curr_schema_version={this.CurrSchemaVersion}");
            var sw = Stopwatch.StartNew();
            var request = new GetSchemaVersionRequest();

            // The token is written onto the shared client before each call, so it goes with this
            // request.
            this._schemaClient.Jwt = jwt;
            request.MonitorVer = monitorVersion;
            request.OrgId = orgId;

            // Version.Parse throws if Data is not a valid version string. OnTickAsync catches
            // that, and the held version stays.
            var currSchema = Version.Parse((await this._schemaClient.GetSchemaVersion(request)).Data);
            Log.Info($"GetCurrentSchemaVersion finished new version={currSchema}");

            // This method only compares and reports. The caller decides whether to store the
            // returned version.
            if (currSchema != this._currSchemaVersion)
            {
                this._statusReporter.ReportSchemaStatus(Tuple.Create<string, object>("SchemaMonitor", $"GetCurrentSchemaVersion status=finished, curr_schema_version={CurrSchemaVersion}, new_schema_version={currSchema}, duration_milli={sw.ElapsedMilliseconds}"));
            }
            else
            {
                //Reduce reports:
                var currTime = DateTime.UtcNow;
                // An unchanged version is reported at most once an hour. Two checks 20 minutes
                // apart give one report, and the second is skipped.
                if (currTime - _lastStatusReport >= TimeSpan.FromHours(1))
                {
                    this._statusReporter.ReportSchemaStatus(Tuple.Create<string, object>("SchemaMonitor", $"GetCurrentSchemaVersion status=started, curr_schema_version={CurrSchemaVersion}"));
                    _lastStatusReport = currTime;
                }
            }

            return currSchema;
        }
        public bool Init(Version currSchemaVersion)
        {
            try
            {
                // Set before Start so the first tick compares against this version. That tick
                // raises no event if it matches.
                this._currSchemaVersion = currSchemaVersion;
				Start();
            }
            catch (Exception e)
            {
                Log.Error($"Failed to Init", e);
                return false;
            }
            return true;
        }
        public override void Stop()
        {
            // Cleared so that, after a restart, the first fetched version differs from null and
            // raises SchemaChangedEvent.
            this._currSchemaVersion = null;
            base.Stop();
        }
        protected override async Task OnTickAsync(CancellationToken token)
        {
            try
            {
                // Assigning through the property raises SchemaChangedEvent only if the fetched
                // version is new.
                this.CurrSchemaVersion = await this.GetCurrentSchemaVersionAsync(this._context.MonitorVersion, this._context.OrgId.ToString(), this._context.JWT);
            }
            catch (Exception e)
            {
                Log.Error($"OnTick failed, monitorVersion={_context.MonitorVersion}," +
                    $" orgId={_context.OrgId}, " +
                    $"curr_schema_version={_currSchemaVersion}", e);
                
                this._statusReporter.ReportSchemaStatusError(e, Tuple.Create<string, object>("SchemaMonitor", $"OnTick=failed, monitorVersion={_context.MonitorVersion}," +
                                                                                 $" orgId={_context.OrgId}, " +
                                                                                 $"curr_schema_version={_currSchemaVersion}"));
                
                // Log schema service failure but DO NOT stop streaming - continue with current schema
                Log.Warn($"Keeping last known schema version {_currSchemaVersion} due to schema service error. Streaming will continue with current schema.");
            }
        }		
        #region IDisposable Support
        /// <summary>
        /// Runs its clean-up only once because of _disposed. The schema client is disposed only
        /// when disposing is true, and base.Dispose is called in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                this._schemaClient?.Dispose();
            }

            base.Dispose();

            _disposed = true;
        }
       public override void Dispose()
        {
            // Do not change this code.  Put clean-up code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
