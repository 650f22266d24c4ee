/*
 * Loads, edits and saves data upload settings: the historical uploader switch with its bandwidth
 * limit and schedule, the streaming upload switch, the incidents reporting switch and the
 * real-time web application switch. Init must run first, since it stores the engine and the
 * settings provider that every load and save step reads. Change handlers only record values and
 * set bIsDirty, which forwards to the DirtyManager once Init has stored it. SaveAsync submits
 * uploader settings, then the incidents switch, then the web application setting. When a warning
 * is declined it returns a RestrictionType that HandleFocus maps to the control to review.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.CoreComponents;
using System.Reflection;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using log4net;
using CalnoRix.ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using LibUserManagement.DataContracts.Organization;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class ucDataUpload : UserControl
    {
        #region Private Members
        /// <summary>
        /// Set in Init and read by InitIncidents and SaveIncidnetSwitchAsync, so both fail until
        /// Init has run.
        /// </summary>
        private   IOrganizationSettingsComponent m_oOrganizationSettingsProvider;
        private paConsoleEngine m_oEngine;
        /// <summary>
        /// Holds the inverse of cbxIncidents.Checked; this inverted value is what gets submitted.
        /// </summary>
        private bool _bIsDisableIncidentReport;
        /// <summary>
        /// Holds the inverse of ckbWebUiEnable.Checked; on save it is compared with the stored
        /// configuration.
        /// </summary>
        private bool _bIsDisableSolveSessions;
        /// <summary>
        /// Captured once in InitStatistics; when null, the estimate used by the save warnings stays
        /// 0 and no warning can trigger.
        /// </summary>
        private DataUploadStatistics m_oUploadStats;
        private bool m_bIsDirty = false;
        /// <summary>
        /// Assigned near the end of Init, so dirty changes raised while values are being loaded
        /// only touch the local flag.
        /// </summary>
        private DirtyManager m_oDirtyManager;
        private static readonly ILog m_oLogger =
           LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Class Methods

        public ucDataUpload()
        {
             
            InitializeComponent();
        }
        /// <summary>
        /// Gets or sets value that indicates if there are unsaved changes in user configuration
        /// </summary>
        public bool bIsDirty
        {
            get { return m_bIsDirty; }
            // Private so that only handlers, Init and SaveAsync change the state; each write is
            // mirrored to the DirtyManager when one is set.
            private set
            {
                if (m_oDirtyManager != null)
                    m_oDirtyManager.SetIsDirty(value);

                m_bIsDirty = value;
            }
        }

        /// <summary>
        /// Moves focus to the control matching the restriction returned by SaveAsync; None and any
        /// other value leave focus unchanged.
        /// </summary>
        internal void HandleFocus(RestrictionType restrictionType)
        {
            switch(restrictionType)
            {
               case RestrictionType.LimitRestriction:
                    numericUpDown1.Focus();
                    break;
                case RestrictionType.ScheduleRestriction:
                    ucScheduler1.Focus();
                    break;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes data upload settings user control
        /// </summary>
        /// 
        public void Init(DirtyManager oDirtyManager, paConsoleEngine engine)
        {
            try
            {
                m_oOrganizationSettingsProvider = engine.GetProvider<IOrganizationSettingsComponent>();

                // One policy flag gates every editable group; the streaming checkbox is disabled
                // alone because its group holds nothing else to edit.
                bool IsAllowManageOperationsSecurityPolicy = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowManageDataUploadSettingsSettings();
                cbxStreamingDataCollection.Enabled = IsAllowManageOperationsSecurityPolicy;
                gpDataUpload.Enabled = IsAllowManageOperationsSecurityPolicy;
                gpWebUi.Enabled = IsAllowManageOperationsSecurityPolicy;
                gpIncidents.Enabled = IsAllowManageOperationsSecurityPolicy;

                m_oEngine = engine;
                // Order matters: InitUploaderSettings needs m_oEngine from the line above, and
                // InitIncidents needs the provider fetched at the start.
                InitUploaderSettings();
                InitIncidents();
                InitStatistics();
                // Historical reporting is shown when the license allows it, or when the session is
                // online and not on a private cloud.
                var historicalReportingEnabled = CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current.SessionContext.License.IOPAllowed || 
                    (!ZalriVioSession.Current.IsPrivateCloud && ZalriVioSession.Current.LoginMode == UserManagement.DataContracts.OnlineStatus.Online);
                gpDataUpload.Visible = historicalReportingEnabled;
                gpWebUi.Visible = !engine.RestrictionsManager.LicenseInfo.IsIgnoreSolVE;
                // Setting Checked on controls during loading fires handlers that set bIsDirty; the
                // next line clears that before the user edits anything.
                m_oDirtyManager = oDirtyManager;

                bIsDirty = false;
            }
            catch (Exception ex)
            {
                // On any failure the control stays partly loaded and no error reaches the caller.
                m_oLogger.Error("Unexpected error occurred during initializing historical reporting upload settings.", ex);
            }
        }

        private void InitStatistics()
        {
            try
            {
                 m_oUploadStats =  CalnoRix.ZalriVio.Client.OrganizationManagerAdapter.OrganizationManager.DataUploadStatistics;

                if(m_oUploadStats != null)
                {
                    // Zero or negative values display "No data" rather than a formatted size.
                    txtAvarageDaily.Text = m_oUploadStats.DailyAvarage > 0 ? MemorySize.ToMemoryFormat(m_oUploadStats.DailyAvarage) : "No data";
                    txtMaximunDaily.Text = m_oUploadStats.DailyMax > 0 ? MemorySize.ToMemoryFormat(m_oUploadStats.DailyMax) : "No data";
                }
            }
            catch (Exception ex)
            {
                m_oLogger.Error("Unexpected error occurred during initializing statistics.", ex);
            }
        }

        /// <summary>
        /// Loads all user configuration from organization settings and populate it in the UI
        /// </summary>
        private void InitIncidents()
        {
            try
            {
                _bIsDisableIncidentReport = m_oOrganizationSettingsProvider.OrganizationSettings.DisableIncidentsReport;
                cbxIncidents.Checked = !_bIsDisableIncidentReport;
            }
            catch (Exception ex)
            {
                m_oLogger.Error("Unexpected error occurred during loading Incidents switch settings.", ex);
            }
        }

        private void InitUploaderSettings()
        {
            try
            {
                var uploaderSettings = m_oEngine.ConfigurationManager.GetUploaderSettings();
                // Assigning Checked fires OnDataUploadCheckedChanged and may fire other handlers,
                // each marking the control dirty until Init resets it.
                this.cbxDataCollection.Checked = uploaderSettings.Enable;
                cbxStreamingDataCollection.Checked = uploaderSettings.StreamingEnable;

                // With no bandwidth settings, or no limit, the designer defaults stay: Unlimited
                // selected and 100 in the numeric box.
                if(uploaderSettings.BandwidthSettings?.IsLimited == true)
                {
                    this.rbLimit.Checked = true;
                    // NumericUpDown throws if the stored limit lies outside 100 to 10000; the
                    // catch below then skips the scheduler and web application loading.
                    this.numericUpDown1.Value = uploaderSettings.BandwidthSettings.Limit;
                }

                UpdateScheduler(uploaderSettings.ScheduleSettings?.ScheduleId);

                InitSolveServicesSettings();

                // Keeps the sub-groups enabled only while historical upload is checked, matching
                // OnDataUploadCheckedChanged.
                gpBandwidth.Enabled = gpSchedule.Enabled = gpStatistics.Enabled = this.cbxDataCollection.Checked;
            }
            catch (Exception ex)
            {
                m_oLogger.Error("Unexpected error occurred during initializing historical reporting upload settings.", ex);
            }
        }

        private void UpdateScheduler(String sScheduleId)
        {
            // Receives null when no schedule settings are stored.
            ucScheduler1.Init(sScheduleId, m_oEngine.PublicConfiguration.PublicConfig, m_oEngine);
        }

        private void InitSolveServicesSettings()
        {
            try
            {
                var solveConfig = m_oEngine.SolveConfigurationComponent.SolveConfiguration;
                // A missing solve configuration is treated as disabled, so the web application box
                // loads unchecked.
                this._bIsDisableSolveSessions = solveConfig == null ? true : solveConfig.DisableSolve;
                ckbWebUiEnable.Checked = !this._bIsDisableSolveSessions;
            }
            catch (Exception ex)
            {
                m_oLogger.Error("Unexpected error occurred during loading Incidents switch settings.", ex);
            }
        }

        private void OnScheduleChanged(object sender, EventArgs e)
        {
            try
            {
                var schedule = ucScheduler1.ScheduleValue;

                // Null, empty-Guid and Manage selections return without marking the control dirty.
                if (schedule == null) return;

                var noScheduleId = Guid.Empty;

                if (String.Compare(noScheduleId.ToString(), schedule.ID, true) == 0)
                    return;

                if (String.Compare(IncidentSchedule.Manage.ID, schedule.ID, true) == 0)
                    return;

                bIsDirty = true;
            }
            catch(Exception ex)
            {
                m_oLogger.Error("Unexpected error occurred during selected item changed.", ex);
            }
        }

        private void OnLimitCheckedChanged(object sender, EventArgs e)
        {
            // Only rbUnlimited has this handler; in the same group both radios toggle together, so
            // one event covers both.
            numericUpDown1.Enabled = rbLimit.Checked;

            bIsDirty = true;
        }

        private void OnControlChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        private void OnDataUploadCheckedChanged(object sender, EventArgs e)
        {
            gpBandwidth.Enabled = gpSchedule.Enabled = gpStatistics.Enabled = this.cbxDataCollection.Checked;

            bIsDirty = true;
        }

        private void OnIncidentSwitchChanged(object sender, EventArgs e)
        {
            _bIsDisableIncidentReport = !cbxIncidents.Checked;

            bIsDirty = true;
        }

        private void OnWebUiCheckedChanged(object sender, EventArgs e)
        {
            _bIsDisableSolveSessions = !ckbWebUiEnable.Checked;

            bIsDirty = true;
        }

        /// <summary>
        /// Saves data upload, incidents and real-time web application settings
        /// </summary>
        internal async Task<RestrictionType> SaveAsync()
        {
            var result = await SaveDataUploadAsync();
            await SaveIncidnetSwitchAsync();
            await SaveSolveSettingsAsync();

            bIsDirty = false;

            return result;
        }

        private async Task SaveIncidnetSwitchAsync()
        {
            var update = m_oOrganizationSettingsProvider.InitializeUpdate();

            update.UpdateDisableIncidentsReport(_bIsDisableIncidentReport);
            await m_oOrganizationSettingsProvider.SubmitChanges(update, false, null);
        }
        private async Task<RestrictionType> SaveDataUploadAsync()
        {
            RestrictionType result = RestrictionType.None;

            var currentUploaderSettings = m_oEngine.ConfigurationManager.GetUploaderSettings();

            // With Unlimited selected the divisor is 1000; otherwise it is the KB/s limit.
            int limitMultiplier = 1000;

            if (rbLimit.Checked)
            {
                limitMultiplier = Convert.ToInt32(numericUpDown1.Value);
            }

            double estimatedDailyBandwidth = 0;
            if (m_oUploadStats != null)
            {
                // Compared below against seconds, so the result acts as upload seconds per day.
                // Example: DailyMax 2,048,000,000 with limit 100 gives 2,048,000,000 / 1024 / 100
                // = 20,000; with limit 10 it gives 200,000, which exceeds 86400.
                estimatedDailyBandwidth = (m_oUploadStats.DailyMax / 1024d / limitMultiplier);
            }

            // Converts the schedule's minimum hours per day to seconds; this relies on the
            // scheduler having a selected value.
            var minSpaceInDay = m_oEngine.ConfigurationManager.IncidentScheduleConfigsComponent.GetMinHoursInDay(ucScheduler1.ScheduleValue.GetConfigItem().ID) * 3600;

            // Bandwidth checks run only when bandwidth settings are already stored; the bandwidth
            // prompt appears only if the limit or its mode changed.
            if (currentUploaderSettings.BandwidthSettings != null)
            {
                if (!NotifyUserAboutLimits(estimatedDailyBandwidth, minSpaceInDay))
                {
                    result = RestrictionType.LimitRestriction;
                    return result;
                }
                else if (currentUploaderSettings.BandwidthSettings.Limit != Convert.ToInt32(numericUpDown1.Value) ||
                    currentUploaderSettings.BandwidthSettings.IsLimited != rbLimit.Checked)
                {
                    if (!NotifyUserAboutBandwidth(estimatedDailyBandwidth))
                    {
                        result = RestrictionType.LimitRestriction;
                        return result;
                    }
                }
            }

            // The limits prompt can be shown a second time here when both stored settings exist.
            if (currentUploaderSettings.ScheduleSettings != null)
            {
                if (!NotifyUserAboutLimits(estimatedDailyBandwidth, minSpaceInDay))
                {
                    result = RestrictionType.LimitRestriction;
                    return result;
                }
                else if (!NotifyUserAboutSchedule(estimatedDailyBandwidth, minSpaceInDay))
                {
                    result = RestrictionType.ScheduleRestriction;
                    return result;
                }
            }

            // Built entirely from the controls; the numeric limit is saved even when Unlimited is
            // selected.
            var configModel = new ZalriVio.ConfigurationModels.Models.UploaderSettings.UploaderSettingsModel(
                this.cbxDataCollection.Checked,
                this.cbxStreamingDataCollection.Checked,
                new UploaderBandwidthSettingsModel(Convert.ToInt32(numericUpDown1.Value),
                rbLimit.Checked), 
                new UploaderScheduleSettingsModel(ucScheduler1.ScheduleValue.GetConfigItem().ID));

            // Reached only when no warning was declined; a declined warning returns before
            // anything is submitted.
            await m_oEngine.ConfigurationManager.UploaderSettingsComponent.SubmitChanges(configModel);

            return result;
        }

        private bool NotifyUserAboutLimits(double estimatedDailyBandwidth, int minSpaceInDay)
        {
            // Warns only when the estimate exceeds both the scheduled seconds and a full day of
            // 86400 seconds.
            if (estimatedDailyBandwidth > minSpaceInDay && estimatedDailyBandwidth > 86400)
            {
                var result = DevComponents.DotNetBar.MessageBoxEx.Show("According to your current data upload statistics,\r\nthe bandwidth limit and the upload schedule you configured may prevent data\r\nfrom being uploaded to ZalriVio Insights in a timely manner.\r\nThis may result in incomplete reports and missing data.\r\nPlease consider increasing the upload bandwidth limit and/or enabling additional time slots for upload.\r\nProceed anyway? Click Yes to save the current settings or No to review them.", "Insufficient upload settings", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        private bool NotifyUserAboutSchedule(double estimatedDailyBandwidth, int minSpaceInDay)
        {
            // Schedules other than AllDays are checked; the AllDays schedule never triggers this
            // warning.
            if (String.Compare(ucScheduler1.ScheduleValue.GetConfigItem().ID, IncidentSchedule.AllDays.ID, true) != 0 &&
                   estimatedDailyBandwidth > minSpaceInDay)
            {
                var result = DevComponents.DotNetBar.MessageBoxEx.Show("According to your current data upload statistics,\r\n the upload schedule you configured may prevent data\r\n from being uploaded to ZalriVio Insights in a timely manner.\r\nThis may result in incomplete reports and missing data.\r\nPlease consider enabling additional time slots for upload.\r\nProceed anyway? Click Yes to save the current schedule or No to review it.", "Insufficient upload schedule", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        private bool NotifyUserAboutBandwidth(double estimatedDailyBandwidth)
        {
            // 86400 is the number of seconds in a day; an estimate above it cannot finish within
            // one day at the chosen rate.
            if (estimatedDailyBandwidth > 86400)
            {
                var result = DevComponents.DotNetBar.MessageBoxEx.Show("According to your current data upload statistics,\r\nthe bandwidth limit you configured may prevent data\r\nfrom being uploaded to ZalriVio Insights in a timely manner.\r\nThis may result in incomplete reports and missing data.\r\nPlease consider increasing your bandwidth limit.\r\nProceed anyway?" +
                            "Click Yes to save the current limit or No to review the limit.", "Insufficient upload bandwidth", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Saves real-time web application settings
        /// </summary>
        private async Task SaveSolveSettingsAsync()
        {
            var solveConfigComponent = m_oEngine.SolveConfigurationComponent;
            // Submits only when the switch differs from the stored configuration, avoiding
            // needless writes.
            if (solveConfigComponent.SolveConfiguration.DisableSolve != _bIsDisableSolveSessions)
            {
                var solveConfig = solveConfigComponent.SolveConfiguration.WithDisableSolve(_bIsDisableSolveSessions);
                await solveConfigComponent.SubmitChanges(solveConfig);
            }
        }

        /// <summary>
        /// Occurs when user enters the avarange daily statistics text box
        /// </summary>
        private void OnStatisticsAvarageEnter(object sender, EventArgs e)
        {
           // Moves focus from the read-only statistics box to its group box, so the box itself
           // never keeps focus.
           gpStatistics.Focus();
        }

        /// <summary>
        /// Occurs when user enters the maximum daily statistics text box
        /// </summary>
        private void OnStatisticsEnter(object sender, EventArgs e)
        {
            gpStatistics.Focus();
        }
        #endregion

        /// <summary>
        /// Occurs when streaming data upload option changed
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            // Only marks the control dirty; the streaming checkbox's value is read directly when
            // the settings are saved.
            bIsDirty = true;
        }


    }
}
