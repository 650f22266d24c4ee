/*
 * Decides whether streaming uploads run for a session and builds the schema-driven pipeline that
 * performs them. On session creation, or when the engine raises LoginSimulated, it reloads
 * settings and combines monitor mode, session activity, a local disable flag and the uploader
 * configuration into one enabled decision, then attaches or detaches. Attach goes on only for an
 * online login. Start then wires a schema client, a cached schema provider, a schema monitor and
 * an adapter, and creates the streaming mediator only when the monitor reports a non-empty schema
 * version. _syncObject guards _enable and _streamingMediator across these paths; Detach disposes
 * and clears the mediator, whereas an empty schema version only stops it.
 */
using System;
using System.Collections.Generic;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.StreamingSchema.Clients;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Handle the <see cref="StreamingHistoricalReportingActivator"/>.
    /// </summary>
    public class StreamingHistoricalReportingActivator: ICloudServicesConsumer, IActivityTyped
    {
        #region private types ...

        private static readonly ILog _log = LogManager.GetLogger(typeof(StreamingHistoricalReportingActivator));
        
        /// <summary>
        /// Key for CacheActivitySettings.ReadCurrentValue&lt;int&gt;. Convert.ToBoolean treats any
        /// nonzero int as true, so a value of 1 or 7 turns streaming off and 0 has no effect.
        /// </summary>
        const string CfgDisable = "DisableStreaming";

        #endregion

        #region Constructor ...

        /// <summary>
        /// Create a new <see cref="StreamingHistoricalReportingActivator"/>.
        /// </summary>

        public StreamingHistoricalReportingActivator(paConsoleEngine engine)
        {
            // Subscribes to LoginSimulated at construction, so a simulated login can re-evaluate
            // the enabled state before or after any session is created.
            Init(engine);
            _updateSettingsAccordingToSchema = new SettingsUpdaterAccordingToSchema();
        }

        #endregion

        #region Public members ...

        /// <summary>
        /// Get current activity.
        /// </summary>
        public ActivityTypes ActivityType { get { return ActivityTypes.Streaming; } }





        /// <summary>
        /// Get or set the current configuration settings.
        /// </summary>
        public ICacheActivitySettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        /// <summary>
        /// Gets the current organization id.
        /// </summary>
        public string OrganizationId
        {
            get
            {
                return _engine.CurrentOrganizationId.ToString();
            }
        }

        /// <summary>
        /// Retrieve the time the last upload occured.
        /// </summary>
        public DateTime LatestOrgUploadTime
        {
            get
            {
                // Falls back to DateTime.MinValue while no mediator exists, for example before the
                // first non-empty schema version arrives or after Detach has nulled it.
                return _streamingMediator?.LatestUploadTime ?? DateTime.MinValue;
            }
        }

        /// <summary>
        /// Retrieve the time the last upload occured.
        /// </summary>
        public DateTime LatestUploadTime
        {
            get
            {
                return LatestOrgUploadTime;
            }
        }

        /// <summary>
        /// Called when a session has been successfully initialized,
        /// after login, and the InitializationService was peformed.
        /// See.
        /// <see cref="OnSessionCreated(ZalriVioSession)"/>.
        /// </summary>
        /// <param name="session"></param>
        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        /// <summary>
        /// See <see cref="OnSessionCreatedInternal(ZalriVioSession)"/>.
        /// </summary>
        /// <param name="session"></param>
        public virtual void OnSessionCreated(ZalriVioSession session)
        {
            // All the work happens in OnSessionCreatedInternal. An override that does not call the
            // base version skips the enable check and Attach.
            OnSessionCreatedInternal(session);
        }

        /// <summary>
        /// Called when the session is ended. The activator should
        /// detach all resources, stop all running background threads and finally close.
        /// </summary>
        /// <param name="session"></param>
        public void OnSessionEnded(ZalriVioSession session)
        {
            // Detach clears _enable and disposes the mediator, so a later simulated login whose
            // decision is true will attach again.
            Detach();
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            // Only logs a warning; no server or streaming state changes.
            _log.Warn("UpdateAvailableServers called");
        }

        #endregion

        #region Private members ... 

        private void LoadSettings()
        {
            // Replaces Settings with a fresh read each time, so the enable check and Start's
            // schema URL and interval see the latest values.
            Settings = CacheActivitySettings.ReadSettings();
        }

        private void Init(paConsoleEngine engine)
        {
            _engine = engine;
            _engine.LoginSimulated += _engine_LoginSimulated;
        }
        
        private void _engine_LoginSimulated(object sender, EventArgs e)
        {
            var session = _engine.CurrentSession;
            // Settings are reloaded before IsEnabled so the decision uses current values rather
            // than those from session creation.
            LoadSettings();
            var enable = IsEnabled(session);
            _log.Debug($"Engine_LoginSimulated - _enable={enable}");
            
            // Acts only when the decision differs from the stored _enable. For example, false to
            // true attaches, true to false detaches, and true to true does nothing.
            if (_enable != enable)
            {
                lock (_syncObject)
                {
                    // Detach takes _syncObject again while it is already held here; C# lock is
                    // reentrant on the same thread, so this does not block.
                    ApplyUploderSettings(enable);
                }
            }
        }

        private bool IsEnabled(ZalriVioSession session)
        {
            // Starts from monitor mode, and each following term is ANDed in, so any single false
            // input disables streaming.
            var enabled = _engine.IsMonitor;
            var hasActivity = _sessionActivityValidator.ContainsActivity(session, ActivityType);
            enabled &= hasActivity;

            var dissable = CacheActivitySettings.ReadCurrentValue<int>(CfgDisable);
            enabled &= !Convert.ToBoolean(dissable);
            
            //sync the streaming parameter to ZalriVio service parameter.
            UploaderSettingsModel loadSpecificConfig = _engine.ConfigurationManager.GetUploaderSettings();
            enabled &= loadSpecificConfig.StreamingEnable;
            // The "StreamingEnable" entry reports the combined result, while
            // "ConfigurationManager.StreamingEnable" reports the configuration value alone.
            _splunkLogger.ReportSessionEvent(session, 
                                             new Tuple<string, object>(CfgDisable, $"{dissable}"),
                                             new Tuple<string, object>("Upload-Mode", $"{hasActivity}"),
                                             new Tuple<string, object>("StreamingEnable", $"{enabled}"),
                                             new Tuple<string, object>("ConfigurationManager.StreamingEnable", $"{loadSpecificConfig.StreamingEnable}"));

            _log.Debug($"IsEnabled - enabled={enabled}, " +
                $"DisableStreaming={dissable}, " +
                $"Upload-Mode={hasActivity}, " +
                $"ConfigurationManager.StreamingEnable={loadSpecificConfig.StreamingEnable}");
            return enabled;
        }

        private void ApplyUploderSettings(bool enable)
        {
            _log.Debug($"ApplyUploderSettings - Enable={enable}");
            // Attach uses ZalriVioSession.Current rather than the session the login handler read
            // from _engine.CurrentSession.
            if (enable)
                Attach(ZalriVioSession.Current);
            else
                Detach();
        }

        private void OnSessionCreatedInternal(ZalriVioSession session)
        {
            LoadSettings();
            // Stores the decision before Attach. A later simulated login therefore compares
            // against this decision, not against whether Attach actually started anything for this
            // login mode.
            _enable = IsEnabled(session);
            _log.Debug($"OnSessionCreatedInternal - _enable={_enable}");
            if (_enable)
            {
                lock (_syncObject)
                {
                    Attach(session);
                }
            }
        }

        /// <summary>
        /// Only an Online login starts streaming. Otherwise nothing starts, even when the
        /// decision was true.
        /// </summary>
        protected virtual void Attach(ZalriVioSession session)
        {
            _log.Debug($"Attach() called session.LoginMode={session.LoginMode} session.SessionContext.ShouldUploadFileByLicense={session.SessionContext.ShouldUploadFileByLicense}");
            // Any login mode other than Online leaves _enable unchanged and starts nothing.
            if (session.LoginMode == UserManagement.DataContracts.OnlineStatus.Online)
            {
                _enable = true;
                Start(session);
            }
        }

        protected virtual void Start(ZalriVioSession session)
        {
            try
            {
                // This dereference chain sits inside the try, so a null along it is logged by the
                // catch below instead of propagating to the caller.
                _log.Debug($"Start()::OrganizationId={session.IdentityContext.OrgContext.Organization.OrganizationId}");
                
                // GetSchemaAddress throws ArgumentException when no address is found. The catch
                // logs it and nothing is started.
                var schemaAddress = GetSchemaAddress(session, Settings);
                _log.Debug("Start()::schemaAddress=" + schemaAddress);

                var proxy = ServiceDirector.TryGetService<IWebServicesController>().ApplyProxySettings(schemaAddress);
                var streamingSchemaClient = GetStreamingSchemaClient(session, schemaAddress);
                var schemaService = new RetrieveStreamingSchemaService(streamingSchemaClient, null);
                var schemaRequestParamProvider = new SchemaRequestParamsProvider(session);
                // Schema lookups go through this cache, which is keyed with the "Record_" prefix
                // and the organization id; the adapter reads schemas from it.
                var cachedSchemaProvider = new CachedSchemaProvider(schemaRequestParamProvider, schemaService, "Record_", OrganizationId, _splunkLogger);
                
                // Settings.StreamingInterval is taken as minutes, so a value of 15 gives the
                // monitor a 15-minute TimeSpan.
                _schemaMonitor = new SchemaMonitor(streamingSchemaClient, 
                    schemaRequestParamProvider,
                    TimeSpan.FromMinutes(Settings.StreamingInterval));
                
                var schemaAdapterBuilder = new SchemaAdapterBuilder(Settings, _splunkLogger);
               
                var streamingSchemaAdapter = new SchemaAdapterClient(cachedSchemaProvider, 
                    _schemaMonitor,
                    schemaAdapterBuilder);
                // Later on, when a new schema version would arrive (due to recovery or any other reason)
                _schemaMonitor.SchemaChangedEvent += (version) =>
                {
                    // new System.Version() is 0.0, which this handler treats as an empty schema.
                    if (version == new System.Version())
                    {
                        _log.Warn($"Current schema version is {version}. Streaming flow paused, but schema monitor continues running for automatic recovery.");
                        _splunkLogger.ReportSessionEvent(session, 
                                                         new Tuple<string, object>("schema_version", $"{version}"),
                                                         new Tuple<string, object>("streaming_flow", "disable"),
                                                         new Tuple<string, object>("schema_monitor", "still_running"));
                        // Stops the mediator but keeps the reference, so a later non-empty version
                        // finds it with Started false and builds a new mediator.
                        StopStreaming(); // Stop streaming mediator if running
                        _log.Info("Streaming mediator stopped due to empty schema, but schema monitor continues running for automatic recovery");
                        return;
                    }

                    if (_streamingMediator != null)
                    {
                        // While the mediator is running, repeated or newer versions are ignored;
                        // the adapter is not re-initialized and the mediator is not rebuilt.
                        if (_streamingMediator.Started)
                        {
                            _log.Debug("_streamingMediator already running.. no need to restart it.");
                            return;
                        }
                    }

                    _splunkLogger.ReportSessionEvent(session, 
                                                     new Tuple<string, object>("schema_version", $"{version}"),
                                                     new Tuple<string, object>("streaming_flow", "enable"));

                    // When Init fails, the mediator is left as it was and the handler waits for
                    // the next version event.
                    if (!streamingSchemaAdapter.Init())
                    {
                        _log.Error("Failed to init streamingSchemaAdapter");
                        return;
                    }
                    
                    var sharedStateConfiguration = new OrganizationSettingsSource(_engine.OrganizationSettingsComponent);
                    // The new mediator replaces the previous reference, which LatestOrgUploadTime
                    // and StopStreaming then use.
                    _streamingMediator = new StreamingActivityMediator(OrganizationId, 
                        _engine.GetProvider<IRecordsDB>(),
                        streamingSchemaAdapter,
                        null,
                        Settings, session, 
                        sharedStateConfiguration);
                    _streamingMediator.Start(session);
                    
                    _log.Debug("Start():: finished successfully - streaming resumed after schema recovery");
                };
                // The monitor is started last, after the handler is in place. It keeps running
                // after an empty version so that a later version can restart the flow.
                _schemaMonitor.Start();
            }
            catch (Exception ex)
            {
                // Any failure during setup is only logged. _enable stays true from Attach, so an
                // unchanged login decision will not retry.
                _log.Error("Failed to init StreamingActivityMediator", ex);
            }
        }

        private IStreamingSchemaClient GetStreamingSchemaClient(ZalriVioSession session, string schemaAddress)
        {
            var schemaClient = CloudDirector.Director.GetStreamingSchemaClientFactory(session, schemaAddress).GetServiceClient();
            // The client gets the engine's current organization id, not the id read from the
            // session's identity context.
            schemaClient.OrganizationId = _engine.CurrentOrganizationId;
            return schemaClient;
        }

        private string GetSchemaAddress(ZalriVioSession session,ICacheActivitySettings settings)
        {
            // The override is used only when it is non-blank and a well-formed absolute URI. A
            // relative path such as "schema/api" logs a warning and falls through to the
            // organization's service map.
            if (!string.IsNullOrWhiteSpace(settings.SchemaServiceURL))
            {
                if (Uri.IsWellFormedUriString(settings.SchemaServiceURL, UriKind.Absolute))
                {
                    _log.Warn("Using SchemaServiceURL " + settings.SchemaServiceURL + " as Monitor Receiver url");
                    return settings.SchemaServiceURL;
                }
                _log.Warn("Can't using SchemaServiceURL " + settings.SchemaServiceURL + " because it's not a valid url");
            }
            // Falls back to the "SchemaService" entry in the session's ServicesUrl and throws when
            // that entry is absent.
            if (!session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("SchemaService", out string schemaAddress))
            {
                throw new ArgumentException("Could not find SchemaService address in ServicesUrl from UM");
            }
            return schemaAddress;
        }

        public void Detach()
        {
            // Reports the stop together with the current stack trace before locking, so the event
            // shows which path caused the detach.
            _splunkLogger.ReportSessionEvent(ZalriVioSession.Current,
                                             Tuple.Create<string, object>("streaming_flow", "stopped"),
                                             Tuple.Create<string, object>("stack_trace", Environment.StackTrace));
            lock (_syncObject)
            {
                _enable = false;
                // Dispose runs under the lock, so it cannot interleave with StopStreaming on
                // another thread.
                _streamingMediator?.Dispose();
                _streamingMediator = null;
            }
            // Only for private cloud when the license disallows file uploads; this warning is the
            // only effect of this block.
            if (_engine.CurrentSession.IsPrivateCloud)
            {
               if (!ZalriVioSession.Current.SessionContext.ShouldUploadFileByLicense)
               {
                   _log.Warn("=================================================================================================");
                   _log.Warn("License.InsightsHistoryDepth = 0      ==> No tickets will be created and no uploads will occur ! ");
                   _log.Warn("=================================================================================================");
               }
            }
        }

        /// <summary>
        /// Stops the streaming mediator while keeping the schema monitor running.
        /// </summary>
        private void StopStreaming()
        {
            lock (_syncObject)
            {
                // The mediator stays assigned after Stop, so LatestOrgUploadTime still reads its
                // time and the schema handler sees Started as false.
                _streamingMediator?.Stop();
            }
        }
        public void ForceLog(string msg, EventLogEntryType elType, int eventId)
        {
            // Does nothing until Init has set _engine.
            if (_engine == null)
                return;
            _engine.ForceLog(msg, elType, eventId, true);
        }

        #endregion

        #region private fields ...

        private paConsoleEngine _engine;
        /// <summary>
        /// Null until the first non-empty schema version creates it, and null again after Detach.
        /// </summary>
        private IHistoricalReportingMediator _streamingMediator;
            
        /// <summary>
        /// The last enable decision; the login handler compares against it to detect a change.
        /// </summary>
        private bool _enable;
        private IUpdateSettingsAccordingToSchema _updateSettingsAccordingToSchema;
        
        readonly StreamingSplunkLogger _splunkLogger = new StreamingSplunkLogger();

        readonly SesssionActivityValidator _sessionActivityValidator = new SesssionActivityValidator();
        private ICacheActivitySettings _settings;
        readonly object _syncObject = new object();
        /// <summary>
        /// Replaced on each Start call.
        /// </summary>
        private SchemaMonitor _schemaMonitor;

        readonly List<Guid> _temporarilyBlacklistedOrGoneMachines = new List<Guid>();
        #endregion
    }
}
