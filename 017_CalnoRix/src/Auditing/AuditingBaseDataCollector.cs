/*
 * Collects audit entries and passes them to storage providers held in a shared list. Init fills
 * the list from providers registered with ServiceDirector, then adds or drops the syslog provider
 * and switches the Graylog provider on or off to match the audit settings. The same sync runs
 * again whenever the settings component raises ObjectUpdated. CommitAuditEntry, used by
 * subclasses, formats an entry's details and caps its error message before handing it to each
 * enabled provider. One lock object guards the list, and Dispose unsubscribes from settings,
 * disposes every provider and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Auditing.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders;
using CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using CalnoRix.Core.Auditing;
using FolderTreeSync;
using SysLogServerDataStorageProvider = Auditing.DataStorageProviders.SysLogServerDataStorageProvider;
namespace Auditing
{
    /// <summary>
    /// SKELETON CLASS, JUST TO SHOW THE BASIC IMPLEMENTATION
    /// DO NOT USE DIRECTLY
    /// </summary>
    public partial class AuditingBaseDataCollector : IAuditingDataCollector
    {
        protected const string ERROR = "error";
        protected const string ORIGIN_CONSOLE = "Console";
        protected const string OPERATION_ENDED = "Operation ended successfully";
        /// <summary>
        /// Both Init and the settings-updated handler change this list, so reads and writes go
        /// through _syncObject.
        /// </summary>
        protected readonly List<IAuditingDataStorageProvider> DataStorageProviders;
        protected static IAuditingDataCollector Instance;
        /// <summary>
        /// Set by Dispose so that a later settings update does not rebuild the provider list.
        /// </summary>
        bool _isDisposed;
        readonly IAuditSettingsComponent _settingsComponent;
        private readonly object _syncObject = new object();
        private readonly AuditDetailsFormatterProvider _detailsFormatterProvider =
            new AuditDetailsFormatterProvider();
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		

        /// <summary>
        /// Indicates if there is any registered provider
        /// </summary>
        public bool HasAnyProvider
        {
            get
            {
                lock (_syncObject)
                {
                    return DataStorageProviders.Any();
                }
            }
        }

        /// <summary>
        /// Read fresh on each access, so the sync sees whatever settings object the component holds
        /// at that moment.
        /// </summary>
        private AuditSettingsModel _objectSetting => _settingsComponent.Object;

        protected AuditingBaseDataCollector(IAuditSettingsComponent component)
        {
            _settingsComponent = component ?? throw new ArgumentNullException(nameof(component));
            // Subscribing here means an update that arrives before Init already runs the sync
            // against the empty list.
            _settingsComponent.ObjectUpdated += OnAuditSettingsUpdated;
            DataStorageProviders = new List<IAuditingDataStorageProvider>();
        }

        public virtual void Init(AuditSettingsModel settings)
        {
            try
            {
                // Discovery comes first so the sync can find the syslog and Graylog providers. Any
                // exception is logged and swallowed, leaving whatever providers were added so far.
                DiscoverAvailableDataStorageProviders();
                SyncWorkloadDataProviderEnabled();
            }
            catch (Exception e)
            {
                log.Error("Auditing Base Data Collector - Exception during initialization.", e);
            }
        }

        /// <summary>
        /// Empty hook for subclasses; the base collector has nothing to start.
        /// </summary>
        public virtual void Start()
        {
        }

        protected virtual void OnAuditSettingsUpdated(object sender, ObjectUpdatedEventArgs<AuditSettingsModel> e)
        {
            if (!_isDisposed)
            {
                SyncWorkloadDataProviderEnabled();
            }
        }

        private void DiscoverAvailableDataStorageProviders()
        {
            // Clearing first keeps a repeated Init from registering the same services twice.
            DataStorageProviders.Clear();
            ServiceDirector.GetAllServices<IAuditingDataStorageProvider>().ForEach(RegisterDataStorageProvider);
        }

        private void SyncWorkloadDataProviderEnabled()
        {
            lock (_syncObject)
            {
                // Providers are matched by exact runtime type, so a subclass of either provider is
                // not found here.
                var sysLogServerProvider = DataStorageProviders.FirstOrDefault(p => p.GetType()== typeof(SysLogServerDataStorageProvider));
                var graylogProvider = DataStorageProviders.FirstOrDefault(p => p.GetType()== typeof(GraylogDataStorageProvider));
                // When disabled, the existing syslog instance is disposed and removed. When
                // enabled and absent, a new one built from the settings component is added.
                // Switching off and then on therefore gives a new instance.
                if (!_objectSetting.SysLogIsAuditEnabled)
                {
                    if (sysLogServerProvider != null)
                    {
                        sysLogServerProvider.Dispose();
                        sysLogServerProvider.Enabled = false;
                        DataStorageProviders.Remove(sysLogServerProvider);
                    }
                }
                else
                {
                    if (sysLogServerProvider == null)
                    {
                        DataStorageProviders.Add(new SysLogServerDataStorageProvider(_settingsComponent));
                    }
                }
                // The Graylog provider is never added or removed here, only switched through
                // Enabled, so it is affected only if discovery registered it.
                if (graylogProvider != null)
                {
                    graylogProvider.Enabled = _objectSetting.GrayLogIsAuditEnabled;
                }
            }
        }
        
        public void RegisterDataStorageProvider(IAuditingDataStorageProvider dataStoreProvider)
        {
            lock (_syncObject)
            {
                DataStorageProviders.Add(dataStoreProvider);
            }
        }

        public virtual void Dispose()
        {
            // Unsubscribing and setting the flag before emptying the list keeps later settings
            // updates from adding a syslog provider back.
            _settingsComponent.ObjectUpdated -= OnAuditSettingsUpdated;
            _isDisposed = true;
            lock (_syncObject)
            {
                foreach (var dataStorageProvider in DataStorageProviders)
                {
                    dataStorageProvider.Dispose();
                }

                DataStorageProviders.Clear();
            }
        }

        public virtual Task<bool> AddAuditingData(AuditEntry action)
        {
            // The base version accepts every entry without storing it; subclasses override it and
            // call CommitAuditEntry.
            return Task.FromResult(true);
        }

        protected async Task<bool> CommitAuditEntry(AuditEntry entry, params IAuditingDataStorageProvider[] providers)
        {
            // The result starts true and is ANDed with each enabled provider's outcome. An empty
            // or all-disabled array returns true. A single false or exception makes the call
            // false, but later providers still receive the entry.
            bool wasCommitSuccessful = true;

            foreach (var auditingProvider in providers)
            {
                if (!auditingProvider.Enabled) continue;
                // The same entry is changed in place on every pass. After the first pass the
                // errorMessage key is gone, so later passes only redo the formatting.
                SmartTransformEntryForExport(entry);
                SmartFillErrorMessageInEntry(entry);
                try
                {
                    log.Debug($"event_name=EntryPreCommit provider={auditingProvider.GetType().Name} " +
                              $"{AuditEntryExtensions.ToFullAttributes(entry)}");
                    //we don't want this to run on main UI thread
#pragma warning disable IDE0059 // Unnecessary assignment of a value
                    var providerCommitSuccessful =
#pragma warning restore IDE0059 // Unnecessary assignment of a value
                        await auditingProvider.Commit(entry).ConfigureAwait(false);
                    wasCommitSuccessful &= providerCommitSuccessful;
                }
                catch (Exception e)
                {
                    log.Error($"event_name=EntryCommitFault " +
                           $"{AuditEntryExtensions.ToFullAttributes(entry)}", e);
                    wasCommitSuccessful = false;
                }
            }

            return wasCommitSuccessful;
        }

        private void SmartTransformEntryForExport(AuditEntry entry)
        {
            // A detail named errorMessage is moved into ErrorMessage. If it was the only detail,
            // the display message is set empty and formatting is skipped; for example, details
            // {errorMessage: "x"} give ErrorMessage "x" and an empty display message.
            if (entry.Details.ContainsKey("errorMessage"))
            {
                entry.ErrorMessage = $"{entry.Details["errorMessage"]}";
                entry.Details.Remove("errorMessage");
                if (!entry.Details.Any())
                {
                    entry.DisplayDetailsMessage = string.Empty;
                    return;
                }
            }

            // If the specific formatter is missing, returns null or throws, the generic formatter
            // is tried next. If that also gives null, an error is logged and the entry keeps a
            // null display message.
            try
            {
                var formatter = _detailsFormatterProvider.RetrieveFormatter(entry);
                entry.DisplayDetailsMessage = formatter?.FormatDetails(entry.Details, entry);
            }
            catch (Exception e)
            {
                log.Error(e);
                entry.DisplayDetailsMessage = null;
            }

            if (entry.DisplayDetailsMessage == null)
            {
                log.Info($"event_name=EntryPreFormat {AuditEntryExtensions.ToBaseAttributes(entry)}");
                var genericFormatter = _detailsFormatterProvider.GetGenericFormatter();
                entry.DisplayDetailsMessage = genericFormatter?.FormatDetails(entry.Details, entry);
                if (entry.DisplayDetailsMessage == null)
                {
                    log.Error($"event_name=EntryFormatFault {AuditEntryExtensions.ToBaseAttributes(entry)}");
                }
            }
        }

        private void SmartFillErrorMessageInEntry(AuditEntry entry)
        {
            if (entry.ErrorMessage != null)
            {
                // Messages over 512 characters keep their first 511 characters and get a fixed
                // note appended, so a 600-character message becomes 511 characters plus the note.
                // The full text is logged beforehand.
                if (entry.ErrorMessage.Length > 512)
                {
                    //probable there is a bug
                    log.Error("event_name=TruncateAuditErrorMessage ErrorMessage in AuditEntry is too long. It will be truncated. The full ErrorMessage: " + entry.ErrorMessage);
                    //truncate message
                    entry.ErrorMessage =
                        entry.ErrorMessage.Substring(0, 511) +
                    "\nMessage was automatically truncated. Contact Contoso team if you need a full message details";
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses, matching Start.
        /// </summary>
        public virtual void Stop()
        {
        }
    }
}
