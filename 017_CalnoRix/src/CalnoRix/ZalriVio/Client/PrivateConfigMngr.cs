/*
 * Keeps the client's private settings in two parts, one shared by all organizations and one per
 * organization. Each part is saved as an XML file under the Configuration folder, with a backup
 * copy beside it. LoadCommonPrivateConfig and LoadOrgPrivateConfig read the primary file, fall
 * back to the backup with a warning, and then to a default. When a new-format file is missing,
 * they first try to migrate from the older single-file configuration through the upgrade
 * constructor. Most properties forward to one of the two parts, so that part must be loaded or
 * assigned before they are used, and Save writes both parts to either the primary or the backup
 * paths.
 */
using System;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Presets;
using Dashboards.Shared;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Logs;
using Resources = CalnoRix.ZalriVio.Logging.Resources;
using AppContext = CalnoRix.ZalriVio.GarmeRo.AppContext;
using CalnoRix.UMPrivateCloud;
using CalnoRix.ZalriVio.Interfaces.Logger;
using ZalriVio.Zipper;
using CalnoRix.ZalriVio.Config;

namespace CalnoRix.ZalriVio.Client
{
    public class PrivateConfigMngr
    {
        /// <summary>
        /// Organization id used to name the per-organization files. LoadOrgPrivateConfig sets it,
        /// and the path properties read it on every access.
        /// </summary>
        private Guid m_oOrgGuid = Guid.Empty;
        /// <summary>
        /// Set to true when a preset repository is rebuilt from old table view settings during
        /// loading.
        /// </summary>
        private bool m_bIsUpgradePrivateVersion= false;
        /// <summary>
        /// Warnings about falling back to backup files go to this logger, while errors go to the
        /// log4net logger below.
        /// </summary>
        private static readonly global::Common.Logging.ILog m_oLog = global::Common.Logging.LogManager.GetLogger("PrivateConfigMngr");
        #region Members

        private static readonly log4net.ILog m_Log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Computed once, at type initialization, from InstructionFactory.PersistentFolder, and the
        /// public paths below are built from it at the same moment.
        /// </summary>
        private static string CONFIGURATION_FOLDER_PATH = InstructionFactory.PersistentFolder + "\\Configuration";
        /// <summary>
        /// Format string whose {0} takes the organization Guid. These public statics are not
        /// readonly, so assigning a new value changes the paths every instance uses from then on,
        /// because the path properties read them on each access.
        /// </summary>
        public static string OrgPrivateConfigFilePathBase = CONFIGURATION_FOLDER_PATH + @"\{0}_PrivateConfiguration.xml";
        public static string CommonPrivateConfigFilePath = CONFIGURATION_FOLDER_PATH + @"\CommonPrivateConfiguration.xml";
        public static string OrgPrivateConfigFilePathBaseBackup = CONFIGURATION_FOLDER_PATH + @"\{0}_PrivateConfiguration_backup.xml";
        public static string CommonPrivateConfigFilePathBackup = CONFIGURATION_FOLDER_PATH + @"\CommonPrivateConfiguration_backup.xml";


        #endregion Members

        #region Constructors

        public PrivateConfigMngr()
        {
        }

        /// <summary>
        /// Upgrade constructor that splits an old single-file configuration into the common part
        /// and the per-organization part. Settings the old file had no place for get fixed values:
        /// PlaySoundAlerts is turned on, and the SMTP, agent and proxy settings start at their
        /// defaults.
        /// </summary>
        public PrivateConfigMngr(PrivateConfigurationManager oldConfig)
        {
            CommonPrivateConfig = new CommonPrivateConfig
            {

                ADConnectionsStore = oldConfig.ADConnectionsStore,
                EnableApplicationHide = oldConfig.EnableApplicationHide,
                EnableMonitoring = oldConfig.EnableMonitoring,
                EventLogFilter = oldConfig.EventLogFilter,
                FormSize = oldConfig.FormSize,
                KeyChainConfig = oldConfig.KeyChainConfig,
                LogMonitorEvents = oldConfig.LogMonitorEvents,
                MainViewPreferences = oldConfig.MainViewPreferences,
                oInstructionsConfig = oldConfig.oInstructionsConfig,
                UserPreferences = oldConfig.UserPreferences,
                ExportAutomaticConfigList = oldConfig.ExportAutomaticConfigList,
                RemoveAfterUninstallArgs = oldConfig.RemoveAfterUninstallArgs,
                PlaySoundAlerts = true,
                SMTPServerSettingsCollection = LocalSMTPServerSettingsCollection.Default,
                AgentAdvancedSettings = AgentAdvancedSettings.Default,
                ProxySettings = ProxySettings.Default
            };

            // MainViewPreferences may be null in an old file, so the parent grid view flag is
            // forced on only when it exists.
            if (CommonPrivateConfig.MainViewPreferences != null)
                CommonPrivateConfig.MainViewPreferences.ShowParentGridView = true;

            OrgPrivateConfig = new PrivateConfigForOrg
            {
                OrganizationsControllersLists = oldConfig.OrganizationsControllersLists,
                RdpTree = oldConfig.RdpTree,
                RecordToMonitor = oldConfig.RecordToMonitor,
                RDPCredentialsLookup = oldConfig.RDPCredentialsLookup,
                AutoConnectLookup = oldConfig.AutoConnectLookup,
                KeyChainConfig = oldConfig.OrganizationKeyChainConfig

            };

            // The RDPPropertiesLookup setter writes into OrgPrivateConfig, so this must come after
            // the initializer above. The new lookup is then assigned to LookUp, and after that the
            // RDP tree is synced.
            RDPPropertiesLookup = new RDPPropertiesLookup();
            RDPPropertiesLookup.LookUp = RDPPropertiesLookup;
            ConfigurationManager.SyncTreeRDPProperties(OrgPrivateConfig.RdpTree);
        }

        #endregion Constructors

        #region Properties. member access

        public bool UpgradePrivateVersion
        {
            get { return m_bIsUpgradePrivateVersion; }
            set { m_bIsUpgradePrivateVersion = value; }
        }
        /// <summary>
        /// Reads and writes go straight to CommonPrivateConfig, which must be non-null.
        /// </summary>
        public int ConfigurationVersion
        {
            get
            {
                return this.CommonPrivateConfig.ConfigurationVersion;
            }
            set
            {
                this.CommonPrivateConfig.ConfigurationVersion = value;
            }
        }

        /// <summary>
        /// Example: for an organization Guid G this gives Configuration\G_PrivateConfiguration.xml
        /// under the persistent folder, with G in the default 36-character hyphenated form.
        /// </summary>
        private string CurrentOrgPrivateConfigFilePath 
        { 
            get 
            { 
                return string.Format(PrivateConfigMngr.OrgPrivateConfigFilePathBase, m_oOrgGuid.ToString()); 
            } 
        }

        private string CurrentOrgPrivateConfigFilePathBackup
        {
            get
            {
                return string.Format(PrivateConfigMngr.OrgPrivateConfigFilePathBaseBackup, m_oOrgGuid.ToString());
            }
        }


        public CalnoRix.ZalriVio.ADConnections.ADConnectionsStore ADConnectionsStore
        {
            get { return CommonPrivateConfig.ADConnectionsStore; }
        } 

        public OrganizationsControllersLists OrganizationsControllersLists
        {
            get { return this.OrgPrivateConfig.OrganizationsControllersLists; }
            set { OrgPrivateConfig.OrganizationsControllersLists = value; }
        }

        public LocalSMTPServerSettingsCollection SMTPServerSettingsCollection
        {
            get { return this.CommonPrivateConfig.SMTPServerSettingsCollection; }
            set { this.CommonPrivateConfig.SMTPServerSettingsCollection = value; }
        }

        public cuFolderTreeConfiguration RdpTree
        {
            get { return this.OrgPrivateConfig.RdpTree; }
        }

        public CalnoRix.ZalriVio.ADConnections.RDPCredentialsLookup RDPCredentialsLookup
        {
            get { return this.OrgPrivateConfig.RDPCredentialsLookup; }
            set { this.OrgPrivateConfig.RDPCredentialsLookup = value; }
        }

        public RDPPropertiesLookup RDPPropertiesLookup
        {
            get { return this.OrgPrivateConfig.RDPPropertiesLookup; }
            set { this.OrgPrivateConfig.RDPPropertiesLookup = value; }
        }

        public CalnoRix.ZalriVio.ADConnections.AutoConnectLookup AutoConnectLookup
        {
            get { return this.OrgPrivateConfig.AutoConnectLookup; }
            set { this.OrgPrivateConfig.AutoConnectLookup = value; }
        }

        public ExportAutomaticConfigList ExportAutomaticConfigList
        {
            get { return this.CommonPrivateConfig.ExportAutomaticConfigList; }
        }

        public RemoveAfterUninstallArgs RemoveAfterUninstallArgs
        {
            get
            {
                return this.CommonPrivateConfig.RemoveAfterUninstallArgs;
            }
        }

        public string ReportsDirectory
        {
            get
            {
                return this.CommonPrivateConfig.ReportsDirectory;
            }
            set
            {
                this.CommonPrivateConfig.ReportsDirectory = value;
            }
        }

        public string ReportKeyChainItem
        {
            get
            {
                return this.CommonPrivateConfig.ReportKeyChainItem;
            }
            set
            {
                this.CommonPrivateConfig.ReportKeyChainItem = value;
            }
        }

        public string ReportFileNamePrefix
        {
            get
            {
                return CommonPrivateConfig.ReportFileNamePrefix;
            }
            set
            {
                CommonPrivateConfig.ReportFileNamePrefix = value;
            }
        }

        public MainViewPreferences MainViewPreferences
        {
            get { return this.CommonPrivateConfig.MainViewPreferences; }
        }

        public FormSize FormSize
        {
            get { return this.CommonPrivateConfig.FormSize; }
            set { this.CommonPrivateConfig.FormSize = value; }
        }

        public UserPreferences UserPreferences
        {
            get { return CommonPrivateConfig.UserPreferences; }

        }

        public InstructionsConfig oInstructionsConfig
        {
            get { return this.CommonPrivateConfig.oInstructionsConfig; }
        }

        public EventLogFilter EventLogFilter
        {
            get
            {
                return CommonPrivateConfig.EventLogFilter;
            }
        }

        public RecordSeverityNotificationSettingsCollection RecordToMonitor
        {
            get
            {
                return this.OrgPrivateConfig.RecordToMonitor;
            }
        }

        public bool EnableApplicationHide
        {
            get { return this.CommonPrivateConfig.EnableApplicationHide; }
            set { this.CommonPrivateConfig.EnableApplicationHide = value; }
        }

        public DisplayTrayAlerts EnableMonitoring
        {
            get { return this.CommonPrivateConfig.EnableMonitoring; }
            set { this.CommonPrivateConfig.EnableMonitoring = value; }
        }

        public bool LogMonitorEvents
        {
            get
            {
                return this.CommonPrivateConfig.LogMonitorEvents;
            }
            set
            {
                this.CommonPrivateConfig.LogMonitorEvents = value; 
            }
        }

        public bool PlaySoundAlerts
        {
            get { return this.CommonPrivateConfig.PlaySoundAlerts; }
            set { this.CommonPrivateConfig.PlaySoundAlerts = value; }
        }

        /// <summary>
        /// The getter returns null when OrgPrivateConfig is null, but the setter and the drill-down
        /// properties below dereference it without a check.
        /// </summary>
        public ZalriVioPresetRepository PresetRepository
        {
            get
            {
                return OrgPrivateConfig == null ? null : OrgPrivateConfig.PresetRepository;
            }
            set
            {
                OrgPrivateConfig.PresetRepository = value;
            }

        }

        public bool DisableDrillDowns
        {
            get { return OrgPrivateConfig.DisableDrillDowns; }
            set { OrgPrivateConfig.DisableDrillDowns = value; }
        }

        public bool DisableSuggestedDrillDowns
        {
            get { return OrgPrivateConfig.DisableSuggestedDrillDowns; }
            set { OrgPrivateConfig.DisableSuggestedDrillDowns = value; }
        }

        public bool UseDefaultDrillDownSettings
        {
            get { return OrgPrivateConfig.UseDefaultDrillDownSettings; }
            set { OrgPrivateConfig.UseDefaultDrillDownSettings = value; }
        }

        public AgentAdvancedSettings AgentAdvancedSettings
        {
            get { return CommonPrivateConfig.AgentAdvancedSettings; }
        }

        public ProxySettings ProxySettings
        {
            get { return CommonPrivateConfig.ProxySettings; }
        }

        #endregion Properties. member access

        private PrivateConfigForOrg oPrivateConfigForOrg = null;

        public PrivateConfigForOrg OrgPrivateConfig
        {
            get { return oPrivateConfigForOrg; }
            set { oPrivateConfigForOrg = value; }
        }

        private CommonPrivateConfig oCommonPrivateConfig = null;

        public CommonPrivateConfig CommonPrivateConfig
        {
            get { return oCommonPrivateConfig; }
            set
            {
                oCommonPrivateConfig = value;
            }
        }



        #region Methods

        /// <summary>
        /// The migration branch runs only when the primary common file is missing. After it, the
        /// primary file, the backup and the default are tried in that order, and each branch
        /// assigns CommonPrivateConfig.
        /// </summary>
        public void LoadCommonPrivateConfig()
        {

            //if we not have CommonPrivateConfigFilePath file we need to upgrade from old version files
            if (System.IO.File.Exists(CommonPrivateConfigFilePath) == false)
            {
                 // A null result from LoadIfExist means there is no old configuration to migrate.
                 var oOldConfig = PrivateConfigurationManager.LoadIfExist(ConfigurationManager.PrivateFilePath);
                if (oOldConfig != null)
                {
                    var oConfigUpgrade = new PrivateConfigMngr(oOldConfig);
                    this.CommonPrivateConfig = oConfigUpgrade.CommonPrivateConfig;
                }
            }

            CommonPrivateConfig commonPrivateConfig = CommonPrivateConfig.Load(CommonPrivateConfigFilePath);

            if (commonPrivateConfig != null)
                this.CommonPrivateConfig = commonPrivateConfig;
            else
            {
                // The primary file gave nothing, so the backup written by SaveBackup is tried
                // before falling back to the default.
                commonPrivateConfig = CommonPrivateConfig.Load(CommonPrivateConfigFilePathBackup);
                if (commonPrivateConfig == null)
                    this.CommonPrivateConfig = CommonPrivateConfig.Default;
                else
                {
                    this.CommonPrivateConfig = commonPrivateConfig;
                    m_oLog.Warn("Failed to load CommonPrivateConfig from " + CommonPrivateConfigFilePath +
                                   " file. CommonPrivateConfig loaded from a backup file "
                                   + CommonPrivateConfigFilePathBackup + ".");
                }
            }
        }




        /// <summary>
        /// Sets the organization id first, because every org path property is formatted from it.
        /// CommonPrivateConfig must already be loaded, since its TablesView and DisableDrillDowns
        /// are read below.
        /// </summary>
        public void LoadOrgPrivateConfig(Guid orgGuid)
        {
            this.m_oOrgGuid = orgGuid;

            if (System.IO.File.Exists(CurrentOrgPrivateConfigFilePath) == false)
            {
                var oOldConfig = PrivateConfigurationManager.LoadIfExist(ConfigurationManager.PrivateFilePath);
                if (oOldConfig != null)
                {
                    LoadOrgConfigFromOldVersion(oOldConfig);
                }
            }

            LoadOrgFiles();

            // A missing repository together with a leftover TablesView in the common part means
            // the presets have not been converted yet. Clearing TablesView afterwards lets the
            // conversion and the archive start happen once.
            if (PresetRepository == null && CommonPrivateConfig.TablesView != null)
            {
                //OK on the first runt of new version use the prev conf and build repository out of it
                PresetRepository = BuildRepositoryFromOldPrivate(CommonPrivateConfig.TablesView);
                //and do the cleaning
                CommonPrivateConfig.TablesView = null;

                UpgradePrivateVersion = true;
                OnADConnectionTablesViewBind();
            }

            //in this version we are working with 'org private configuration'. So we need to move disable drilldowns to there
            if (!DisableDrillDowns)
            {
                // The old flag can only switch drill-downs off. An org value that is already true
                // is never reset, and a false common value changes nothing.
                if (CommonPrivateConfig.DisableDrillDowns) DisableDrillDowns = true;
            }

        }

        /// <summary>
        /// Same fallback chain as the common part: the primary org file, then its backup with a
        /// warning, then PrivateConfigForOrg.Default.
        /// </summary>
        private void LoadOrgFiles()
        {
            PrivateConfigForOrg orgPrivateConfig = PrivateConfigForOrg.Load(CurrentOrgPrivateConfigFilePath);
            if (orgPrivateConfig != null)
                this.OrgPrivateConfig = orgPrivateConfig;
            else
            {
                orgPrivateConfig = PrivateConfigForOrg.Load(CurrentOrgPrivateConfigFilePathBackup);
                if (orgPrivateConfig == null)
                    this.OrgPrivateConfig = PrivateConfigForOrg.Default;
                else
                {
                    this.OrgPrivateConfig = orgPrivateConfig;
                    m_oLog.Warn("Failed to load OrgPrivateConfig from " + CurrentOrgPrivateConfigFilePath +
                                   " file. OrgPrivateConfig loaded from a backup file "
                                   + CurrentOrgPrivateConfigFilePathBackup + ".");
                }

            }
        }

        /// <summary>
        /// Runs the upgrade constructor on a throwaway manager and keeps only its organization
        /// part; the common part it built is dropped.
        /// </summary>
        private void LoadOrgConfigFromOldVersion(PrivateConfigurationManager oldConfig)
        {
            var oConfig = new PrivateConfigMngr(oldConfig);

            OrgPrivateConfig = oConfig.OrgPrivateConfig;

            // Presets are built only when the old organization part brought none. TablesView is
            // read from the old object itself, which is not kept after this method.
            if (this.PresetRepository == null)
            {
                if (oldConfig.TablesView != null)
                {
                    //OK on the first runt of new version use the prev conf and build repository out of it
                    PresetRepository = BuildRepositoryFromOldPrivate(oldConfig.TablesView);

                    UpgradePrivateVersion = true;
                    OnADConnectionTablesViewBind();
                }
            }

            if (!DisableDrillDowns)
            {
                if (oldConfig.DisableDrillDowns) DisableDrillDowns = true;
            }
        }

        /// <summary>
        /// Starts the archive on a new foreground thread and returns without joining it, so loading
        /// continues while the zip is written. The catch covers only creating and starting the
        /// thread, and errors inside it are handled in DoBackupArchiveOnUpgrade.
        /// </summary>
        private void OnADConnectionTablesViewBind()
        {
            try
            {
                var th = new System.Threading.Thread(DoBackupArchiveOnUpgrade);
                th.Start();
            }
            catch (Exception ex)
            {
                m_Log.Error("Error during backup configuration folder async, before upgrading version.", ex);
            }
        }

        private void DoBackupArchiveOnUpgrade()
        {
            try
            {
                // The archive goes in Utils.PersistentFolder. An existing archive is never
                // overwritten, so the first backup taken is the one kept.
                string zipBackupFilePath = string.Format("{0}\\Configuration.bak.zip",CalnoRix.ZalriVio.Utils.PersistentFolder);
                if (System.IO.File.Exists(zipBackupFilePath)) return;

                string messages;
                bool bRes = ZipUtil.ZipFiles(CONFIGURATION_FOLDER_PATH, zipBackupFilePath, null, out messages);
            }
            catch (Exception ex)
            {
                m_Log.Error("Error during backup configuration folder, before upgrading version.", ex);
            }

        }

        /// <summary>
        /// Turns each old table into a layout collection named after the table, holding one preset
        /// named "Default" made of the table's visible columns with their index, sort, visibility
        /// and width. An exception stops the loop but keeps the tables already added: with three
        /// tables and a failure in the second, the result holds only the first. A null Tables list
        /// throws at once and gives an empty repository.
        /// </summary>
        private ZalriVioPresetRepository BuildRepositoryFromOldPrivate(TablesColumnsSettings tablesSettings)
        {
            var repo = new ZalriVioPresetRepository();

            try
            {
                foreach (var table in tablesSettings.Tables)
                {
                    var layout = new TableLayoutCollection(table.Name);


                    var oDescription = new TableLayoutDescriptor("Default");
                    foreach (var col in table.VisibleColumns)
                    {
                        var column = new ColumnLayoutDescriptor
                        {
                            Name = col.Name,
                            Index = col.GridProperties.Index,
                            SortedType = col.GridProperties.SortedType,
                            Visible = col.GridProperties.Visible,
                            Width = col.GridProperties.Width
                        };
                        oDescription.AddColumn(column);

                    }

                    layout.ApplyPreset("Default", oDescription);

                    repo.AddTable(table.Name, layout);
                }
            }
            catch (Exception ex)
            {
                m_Log.Error("Error during BuildRepositoryFromOldPrivate.", ex);
            }

            return repo;
        }

        /// <summary>
        /// Chooses both primary paths or both backup paths. The common part is written before the
        /// organization part, so an exception from the first write skips the second. Failures are
        /// logged and not rethrown, so callers get no sign that a save failed.
        /// </summary>
        public void Save(bool saveToBackup = false)
        {
            var path = saveToBackup ? CurrentOrgPrivateConfigFilePathBackup : CurrentOrgPrivateConfigFilePath;
            var commonConfigPath = saveToBackup ? CommonPrivateConfigFilePathBackup : CommonPrivateConfigFilePath;

            try
            {
                if (CommonPrivateConfig != null)
                    CommonPrivateConfig.Save(commonConfigPath);

                if (OrgPrivateConfig != null)
                    OrgPrivateConfig.Save(path);
            }
            catch (Exception ex)
            {
                m_Log.Error("Error during Save PrivateConfigMngr.", ex);
            }
        }

        /// <summary>
        /// Both lookups forward to the organization part and throw if it has not been loaded or
        /// assigned.
        /// </summary>
        public bool TryGetRecordToMonitor(eEntityType entity, out RecordSeverityNotificationSettings recordSetting)
        {

            return OrgPrivateConfig.TryGetRecordToMonitor(entity, out recordSetting);
        }


        public RecordSeverityNotificationSettings[] GetRecordsToMonitor()
        {
            return OrgPrivateConfig.GetRecordsToMonitor();
        }

        #endregion Methods

        /// <summary>
        /// Writes the backup files that the load methods fall back to when a primary file gives
        /// nothing.
        /// </summary>
        internal void SaveBackup()
        {
            Save(true);
        }
    }
}
