/*
 * Persists an organization's private client settings as XML through a secure stream. Load
 * deserializes the file and fills in defaults for missing or invalid sections, returning null if
 * the file is absent or reading fails. Save, under its own lock, repairs the table presets, calls
 * Set on both keychain configurations, rebuilds the connection preferences from the keychain
 * factory, then serializes the whole object. Reads of the monitored-record collection use a
 * separate lock.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using VirtualTreeConfiguration.Models;

#endregion

namespace CalnoRix.ZalriVio.Client
{
    public class PrivateConfigForOrg : PrivateConfigurationFile
    {
        #region Ctor

        /// <summary>
        /// XmlSerializer uses this parameterless constructor, so these values exist before
        /// deserialized elements replace them; the keychain starts as Private and the monitor chain
        /// as Shared.
        /// </summary>
        public PrivateConfigForOrg()
        {
            _lock = new object();
            ConnectionPreferences = new ConnectionPreferencesList();
            KeyChainConfig = new KeyChainConfig(KeyChainSource.Private);
            MonitorChain = new KeyChainConfig(KeyChainSource.Shared);
        }

        #endregion

        #region Public Properties

        public RDPCredentialsLookup RDPCredentialsLookup { get; set; }

        public AutoConnectLookup AutoConnectLookup { get; set; }

        public RDPPropertiesLookup RDPPropertiesLookup { get; set; }

        /// <summary>
        /// Serialized under the element name ConnectionPreferencesList, not the property name.
        /// </summary>
        [XmlElement("ConnectionPreferencesList")]
        public ConnectionPreferencesList ConnectionPreferences { get; set; }

        [XmlElement("OrganizationsControllersLists")]
        public Dashboards.Shared.OrganizationsControllersLists OrganizationsControllersLists { get; set; }

        [XmlElement("RdpTree")]
        public cuFolderTreeConfiguration RdpTree { get; set; }

        [XmlElement("RecordsToMonitor")]
        public RecordSeverityNotificationSettingsCollection RecordToMonitor { get; set; }

        [XmlElement("PresetRepository")]
        public ZalriVioPresetRepository PresetRepository { get; set; }

        [XmlElement("KeyChainConfig")]
        public KeyChainConfig KeyChainConfig { get; set; }

        [XmlElement("MonitorChain")]
        public KeyChainConfig MonitorChain { get; set; }

        /// <summary>
        /// Builds a fresh instance on each access; the keychain settings come from the constructor
        /// rather than this initializer.
        /// </summary>
        public static PrivateConfigForOrg Default
        {
            get
            {
                return new PrivateConfigForOrg
                {
                    OrganizationsControllersLists = Dashboards.Shared.OrganizationsControllersLists.Default,
                    RdpTree = cuFolderTreeConfiguration.CreateRdpDefault(),
                    RecordToMonitor = RecordSeverityNotificationSettingsCollection.Default,
                    RDPCredentialsLookup = new RDPCredentialsLookup(),
                    AutoConnectLookup = new AutoConnectLookup(),
                    PresetRepository = new ZalriVioPresetRepository(),
                    ConnectionPreferences = new ConnectionPreferencesList()
                };
            }
        }

        [XmlElement("DisableDrillDowns")]
        public bool DisableDrillDowns { get; set; } = false;

        [XmlElement("DisableSuggestedDrillDowns")]
        public bool DisableSuggestedDrillDowns { get; set; } = false;

        [XmlElement("UseDefaultDrillDownSettings")]
        public bool UseDefaultDrillDownSettings { get; set; } = false;

        #endregion

        #region Private Members

        private static readonly ILog _log = LogManager.GetLogger(typeof(PrivateConfigForOrg));
        /// <summary>
        /// Guards reads of RecordToMonitor; Save uses _saveLock instead, so the two locks are
        /// independent.
        /// </summary>
        private readonly object _lock;
        private readonly object _saveLock = new object();

        #endregion

        #region Public Methods

        public static PrivateConfigForOrg Load(string path)
        {
            PrivateConfigForOrg resConfig = null;
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                // A missing file leaves resConfig null, so the caller gets null just as it does
                // after a failed read.
                if (File.Exists(path))
                {
                    _log.DebugFormat(
                        "Start load PrivateConfigForOrg file");
                    using (var sr = libSecureStream.SecureStream.GetStreamReader(path))
                    {
                        var ser = new XmlSerializer(typeof(PrivateConfigForOrg));
                        resConfig = ser.Deserialize(sr) as PrivateConfigForOrg;
                    }

                    _log.DebugFormat("End load PrivateConfigForOrg file");
                    _log.DebugFormat("PrivateConfigForOrg - Load file - elapsed {0}", sw.Elapsed);
                    sw.Stop();
                }

                // Sections absent from the file deserialize as null and are replaced with defaults
                // here.
                if (resConfig != null)
                {
                    if (resConfig.OrganizationsControllersLists == null)
                        resConfig.OrganizationsControllersLists = Dashboards.Shared.OrganizationsControllersLists.Default;

                    // An RDP tree without its root folder is discarded entirely and replaced by
                    // the default tree.
                    if (resConfig.RdpTree == null || !resConfig.RdpTree.HasRdpRootFolder())
                        resConfig.RdpTree = cuFolderTreeConfiguration.CreateRdpDefault();

                    if (resConfig.RecordToMonitor == null)
                        resConfig.RecordToMonitor = RecordSeverityNotificationSettingsCollection.Default;

                    // The source is forced to Private only when the keychain has no entries,
                    // otherwise the stored source is kept; the monitor chain is reset to Shared on
                    // every load.
                    if (resConfig.KeyChainConfig.collection.Count == 0)
                        resConfig.KeyChainConfig.KeyChainSource = KeyChainSource.Private;

                    resConfig.MonitorChain.KeyChainSource = KeyChainSource.Shared;
                    
                }
            }
            catch (Exception ex)
            {
                // Any failure, in deserialization or in the default repair, is traced and becomes
                // a null result.
                sxTrace.WriteEvent(TraceEventType.Error,
                                   "Error during Load Private Configuration for the selected organization. " +
                                   sxDebug.GetRecursiveException(ex));
                resConfig = null;
            }

            return resConfig;
        }

        public void Save(string path)
        {
            try
            {
                // Only one Save runs at a time, and the steps inside change this object before it
                // is written.
                lock (_saveLock)
                {
                    // Runs before serialization so the repaired presets are what gets written.
                    ValidateTablesRepository();
                    KeyChainConfig.Set();
                    MonitorChain.Set();
                    // The connection list is regenerated from the keychain factory on each save,
                    // so edits made directly to it are replaced.
                    ConnectionPreferences.RebuildFromKeyChainPreferences();
                    // GetType() serializes the runtime type, so a derived instance keeps its own
                    // members.
                    var ser = new XmlSerializer(GetType());
                    using (var sw = libSecureStream.SecureStream.GetStreamWriter(path, false))
                    {
                        ser.Serialize(sw, this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped with the original as the inner exception, so unlike Load,
                // Save reports errors to the caller.
                throw new Exception($"Error during Save {nameof(PrivateConfigForOrg)}.", ex);
            }
        }

        /// <summary>
        /// For each table, ensures the "Default" preset exists and shows at least one column,
        /// otherwise replaces it with the schema factory's default for that table key. Errors are
        /// logged and swallowed so the save continues.
        /// </summary>
        private void ValidateTablesRepository()
        {
            try
            {
                var tablesRepository = PresetRepository;
                if (tablesRepository == null)
                {
                    return;
                }

                foreach (var tableLayoutCollection in tablesRepository.Tables)
                {
                    TableLayoutDescriptor layoutDescriptor = null;
                    bool success =
                        tableLayoutCollection.Value.TryGetTableLayoutDescriptor("Default", out layoutDescriptor);
                    System.Collections.Generic.List<string> colsName = null;
                    if (success)
                        colsName = layoutDescriptor.GetVisibleColsNames();

                    // A missing preset, a null column list and an empty column list all lead to
                    // replacement.
                    if (!success || colsName == null || colsName.Count == 0)
                    {
                        tableLayoutCollection.Value.PresetsForTable["Default"] =
                            ConsoleSchemaFactory.GetDefaultTableDescriptor(tableLayoutCollection.Key);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Error during validate tables repository not empty.", e);
            }
        }

        public bool TryGetRecordToMonitor(eEntityType entity, out RecordSeverityNotificationSettings recordSetting)
        {
            lock (_lock)
            {
                // Records are keyed by the entity enum's numeric value as a decimal string, so an
                // entity with value 4 is looked up under "4".
                return RecordToMonitor.TryGetValue(((ulong) entity).ToString(), out recordSetting);
            }
        }

        public RecordSeverityNotificationSettings[] GetRecordsToMonitor()
        {
            lock (_lock)
            {
                // Copies the values into a new array so the caller can iterate without holding the
                // lock.
                var recordSetting = new RecordSeverityNotificationSettings[RecordToMonitor.Values.Count];
                RecordToMonitor.Values.CopyTo(recordSetting, 0);
                return recordSetting;
            }
        }

        #endregion
    }
}
