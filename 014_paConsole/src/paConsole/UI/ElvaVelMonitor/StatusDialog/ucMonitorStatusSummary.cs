/*
 * Fills a read-only status panel for one monitor from a status summary, login info and global
 * alert state. Init fills each text box and decides whether the monitor is primary by comparing
 * its account with the notifier's user name. It reads the uploader's enabled setting from the
 * manager's reporting factory, then calls MonitorToolTip to build the data-upload line. License
 * info and restrictions are only stored here. Reset blanks the boxes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using paConsole.UI.ElvaVelMonitor;
using License.WS.Shared.DataContracts;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.ScheduleElements;

namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    public partial class ucMonitorStatusSummary : UserControl
    {
        #region Fields

        private LicenseInfo m_licenseInfo = null;
        private CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LicenseRestrictions m_licenseRestrictions = null;

        #endregion
        #region Methods

        public ucMonitorStatusSummary()
        {
            InitializeComponent();
        }

        public void Init(BelmeZoManager manager, MonitorStatusSummary monitorStatusSummary, LicenseInfo licenseInfo, CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LicenseRestrictions restrictions, LoginInfoResponse loginInfo)
        {
            string notifierUserName = string.Empty;
            string monitorUserName = string.Empty;
            // Any exception while reading the notifier descriptor is swallowed, leaving
            // notifierUserName empty, so the monitor is then treated as non-primary.
            try
            {
                if (CalnoRix.ZalriVio.Client.AlertsFactory.Current.MasterNotifierDescriptorCurrent == null)
                {
                    this.txtCurrentlyMonitoring.Text = "Unknown. Please refresh the status when connection with central configuration is re-established";
                }
                else
                {
                    this.txtCurrentlyMonitoring.Text = string.Format("{0} on {1}", CalnoRix.ZalriVio.Client.AlertsFactory.Current.MasterNotifierDescriptorCurrent.UserName, CalnoRix.ZalriVio.Client.AlertsFactory.Current.MasterNotifierDescriptorCurrent.ComputerName);
                    notifierUserName = CalnoRix.ZalriVio.Client.AlertsFactory.Current.MasterNotifierDescriptorCurrent.UserName;
                }
            }
            catch
            {
            }
            // Null login info or a null inner LoginInfo gives an empty account name, which also
            // makes monitorIsPrimary false below.
            this.txtMonitorAccount.Text = monitorUserName = (loginInfo == null || loginInfo.LoginInfo == null) ? string.Empty : loginInfo.LoginInfo.MonitorAccountName;
            // With a null summary only the account and primary-monitor boxes are filled; the
            // others keep their previous text, and the license data is still stored.
            if (monitorStatusSummary != null)
            {
                // Primary means both names are present and equal ignoring case; for example,
                // notifier "svc_mon" and monitor "SVC_MON" match.
                bool monitorIsPrimary = (string.IsNullOrEmpty(monitorUserName) || string.IsNullOrEmpty(notifierUserName)) ? false : string.Compare(notifierUserName, monitorUserName, true) == 0;

                this.txtName.Text = monitorStatusSummary.ServerName;
                if (CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsDispatcherPanelty)
                {
                    txtStatus.Text = monitorStatusSummary.Status + string.Format(" - Not reporting since {0}.", CalnoRix.ZalriVio.Client.AlertsFactory.Current.IncidentsDispatcherPaneltySince.ToString());
                }
                else
                {
                    txtStatus.Text = monitorStatusSummary.Status;
                }

                // This suffix follows either status form, so status "X" becomes "X, Configuration
                // Disconnected."
                if (!monitorStatusSummary.ConnectedToPreferredServer)
                {
                    txtStatus.Text += ", Configuration Disconnected.";
                }
                
                this.txtLoginStatus.Text = monitorStatusSummary.loginStatus;
                this.txtConnectivity.Text = monitorStatusSummary.Connectivity;
                this.txtMonitorVersion.Text = monitorStatusSummary.MonitorVersion;

                // Upload counts as enabled unless the reporting factory exists and returns
                // settings whose Enable is false.
                bool uploaderSettingEnabled = true;
                CalnoRix.ZalriVio.Client.HistoricalReporting.IHistoricalReportingFactory reportingFactory = manager.T.HRReportingFactory;
                if (reportingFactory != null)
                {
                    CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderSettings uploaderSettings = reportingFactory.GetUploaderSettings();
                    if (uploaderSettings != null)
                    {
                        uploaderSettingEnabled = uploaderSettings.Enable;
                    }
                }

                this.txtDataUpload.Text = MonitorToolTip(monitorStatusSummary, monitorIsPrimary, uploaderSettingEnabled);
            }
            m_licenseInfo = licenseInfo;
            m_licenseRestrictions = restrictions;

        }

        private string MonitorToolTip(MonitorStatusSummary monitorStatusSummary, bool monitorIsPrimary, bool uploaderSettingEnabled)
        {
            StringBuilder monitorToolTip = new StringBuilder();
            // A missing uploader summary returns "N/A" before any flag is used.
            if (monitorStatusSummary.UploaderSummary == null)
            {
                return "N/A";
            }

            if (!uploaderSettingEnabled)
            {
                monitorToolTip.Append("Disabled, ");
            }
            
            // A non-primary monitor shows no connection state, and a primary one shows it only
            // when upload is enabled; for example, enabled, primary and connected gives
            // "Connected, ", while disabled and primary gives only "Disabled, ".
            if (!monitorIsPrimary)
            {
                monitorToolTip.Append("Non-primary, ");
            }
            else if (uploaderSettingEnabled)
            {
                monitorToolTip.Append(monitorStatusSummary.UploaderSummary.UploaderConnected ? "Connected, " : "Disconnected, ");
            }

            // DateTime.MinValue marks a monitor that has never uploaded.
            if (monitorStatusSummary.UploaderSummary.LastUploadUTC.CompareTo(DateTime.MinValue) == 0)
            {
                monitorToolTip.Append("no upload activity");
            }
            else
            {
                // A successful upload inserts nothing before "on", and a failed one inserts
                // "failed ".
                monitorToolTip.AppendFormat("last upload {0} on {1} UTC",
                    monitorStatusSummary.UploaderSummary.LastUploadSucceeded ? "" : "failed ",
                    monitorStatusSummary.UploaderSummary.LastUploadUTC.ToString());
            }
            // A null schedule name falls back to the schedule manager's unknown-schedule name; for
            // example, disabled, non-primary and never uploaded gives "Disabled, Non-primary, no
            // upload activity, Schedule:" followed by the name.
            monitorToolTip.AppendFormat(", Schedule:  {0}", monitorStatusSummary.UploaderSummary.ScheduleDisplayName ?? ScheduleElementsManager.UnkownScheduleDisplayName);
            return monitorToolTip.ToString();
        }

        /// <summary>
        /// Blanks all eight text boxes in one chained assignment; the stored license fields are
        /// kept.
        /// </summary>
        public void Reset()
        {
            this.txtName.Text = this.txtStatus.Text = txtLoginStatus.Text = this.txtConnectivity.Text = this.txtMonitorVersion.Text = this.txtMonitorAccount.Text
                          = this.txtCurrentlyMonitoring.Text = this.txtDataUpload.Text= string.Empty;

        }
#endregion
    }
}
