/*
 * A user control with two tabs, one showing site monitors with a search bar above it and one
 * showing the site's data sources. Init hands the console engine and manager to both grids,
 * records the site id and starts a data-source refresh. Events from the grids are passed outward:
 * ShouldRefreshSites from the monitors grid, and the end of a data-source refresh as
 * OnRetrieveSitesStatusCompleted. The _searchEnabled flag makes one button act as either search or
 * clear. The up and down buttons step through matches, and their images are recomputed from the
 * grid's filtered count and selected position.
 */
using CommonControls;
using log4net;
using paConsole.UI.ElvaVelMonitor.StatusDialog;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using paConsole.UI.Properties;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog.StatusDialog
{
    public partial class ucSiteStatusDialog : UserControl
    {        
        /// <summary>
        /// Logger named after the declaring type, which is found through reflection so the
        /// statement names no class.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised from the search box's KeyDown with its KeyEventArgs, before this control handles
        /// the key.
        /// </summary>
        public event EventHandler OnTextBoxKeyPress;
        /// <summary>
        /// Raised from ClearButtonClick after the grid filter and search box have been reset.
        /// </summary>
        public event EventHandler OnTextBoxClear;

        /// <summary>
        /// True while search results are shown; decides whether btnSearchClear clears or searches,
        /// and which image it shows.
        /// </summary>
        private bool _searchEnabled = false;
        private bool _afterFirstTimeLoaded;
        /// <summary>
        /// Stays null when Init gets no site object.
        /// </summary>
        private string _siteId = null;
        /// <summary>
        /// Set by Init; genereateLicenseInfo reaches the restrictions manager through it, so Init
        /// must run first.
        /// </summary>
        private BelmeZoManager _monitorMgr;

        public ucSiteStatusDialog()
        {
            InitializeComponent();

            // Together with the ScrollBar fore colour set by the designer, this text is what
            // searchImageButton_Click treats as an empty box.
            searchTextBox.Text = "Search";
            searchTextBox.Click += searchTextBox.searchTextBox_Click;
            searchTextBox.Leave += searchTextBox.searchTextBox_Leave;
            searchTextBox.MouseDown += searchTextBox.SearchTextBox_MouseDown;
         
            // Subscribed once here, unlike the monitors grid's ShouldRefreshSites, which Init
            // subscribes; Dispose removes both.
            ucSiteDataSourcesGrid1.RefreshDataSourcesEnded += ucSiteDataSourcesGrid1_RefreshDataSourcesEnded;
        }

        protected override void Dispose(bool disposing)
        {
            // When components is null, the grid events are not unsubscribed either.
            if (disposing && components != null)
            {
                ucSiteDataSourcesGrid1.RefreshDataSourcesEnded -= ucSiteDataSourcesGrid1_RefreshDataSourcesEnded;
                ucSiteMonitorsGrid1.ShouldRefreshSites -= ucSiteMonitorsGrid1_ShouldRefreshSites;

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ucSiteDataSourcesGrid1_RefreshDataSourcesEnded(object sender, EventArgs e)
        {
            RaiseOnRetrieveSitesStatusCompleted();
        }

        public event EventHandler<MonitorCertificateErrorEventArgs> ApproveCertificateClicked;

        private void OnCertificateApprove(MonitorCertificateErrorEventArgs e)
        {
            if (ApproveCertificateClicked != null) ApproveCertificateClicked(this, e);
        }

        public event EventHandler<EventArgs> ShouldRefreshSites;

        private void RaiseShouldRefreshSitesEvent()
        {
            // Passes null as the event args, so handlers must not read e.
            if (ShouldRefreshSites != null) ShouldRefreshSites(this, null);
        }

        public event EventHandler StartedRetrieveMonitorStatus;

        private void RaiseStartedRetrieveMonitorStatus()
        {
            if (StartedRetrieveMonitorStatus != null) StartedRetrieveMonitorStatus(this, EventArgs.Empty);
        }

        public event EventHandler FinishedRetrieveMonitorStatus;

        private void RaiseFinishedRetrieveMonitorStatus()
        {
            if (FinishedRetrieveMonitorStatus != null) FinishedRetrieveMonitorStatus(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// This method will refresh panel data.
        /// </summary>

        public void Init(CalnoRix.ZalriVio.Client.paConsoleEngine consoleEngine, BelmeZoManager manager, SiteBindedObject siteBindedObj, bool afterFirstTimeLoaded, bool fromSiteSelection)
        {
            // Reset on every Init so that a null site object clears the earlier site id instead of
            // keeping it.
            _siteId = null;
            if (siteBindedObj != null)
            {
                _siteId = siteBindedObj.SiteId;
            }

            _monitorMgr = manager;
            // The monitors grid is set up first; the data-sources grid is then initialised and
            // refreshed for the same site id.
            ucSiteMonitorsGrid1.Init(_monitorMgr, consoleEngine);
            ucSiteMonitorsGrid1.ShouldRefreshSites += ucSiteMonitorsGrid1_ShouldRefreshSites;
            this._afterFirstTimeLoaded = afterFirstTimeLoaded;

            ucSiteDataSourcesGrid1.Init(consoleEngine, _monitorMgr, _siteId);
            ucSiteDataSourcesGrid1.RefreshUI(_siteId, this._afterFirstTimeLoaded, fromSiteSelection);
        }

        private void ucSiteMonitorsGrid1_ShouldRefreshSites(object sender, EventArgs e)
        {
            RaiseShouldRefreshSitesEvent();
        }

        /// <summary>
        /// Returns an empty string when License is null, otherwise "Class type: X, Exp. Y". Expiry
        /// is "Unlimited" for a free license unless the login mode is Evaluation ("Undetermined").
        /// In trial mode it is the trial end date, or "Undetermined" when that date is
        /// DateTime.MaxValue. Otherwise it is LicenseExpireAt. Restrictions must be non-null
        /// whenever License is.
        /// </summary>
        private string genereateLicenseInfo(MonitorStatusResponse monitorStatus)
        {
            string licenseInfo = string.Empty;

            if (monitorStatus.License != null)
            {
                var expiredTime = "Unlimited";
                if (monitorStatus.Restrictions.IsFreeLicense)
                {
                    if (monitorStatus.Restrictions.LoginMode == UserManagement.DataContracts.OnlineStatus.Evaluation)
                    {
                        expiredTime = "Undetermined";
                    }
                }
                else if (monitorStatus.Restrictions.IsInTrialMode)
                {
                    if (monitorStatus.License.TrialPeriodExpirationDate == DateTime.MaxValue)
                    {
                        expiredTime = "Undetermined";
                    }
                    else
                    {
                        expiredTime = monitorStatus.License.TrialPeriodExpirationDate.ToShortDateString();
                    }
                }
                else
                {
                    expiredTime = monitorStatus.License.LicenseExpireAt.ToShortDateString();
                }

                var licenseType = monitorStatus.License.LicenseClass;
                try
                {
                    // If the friendly-name lookup throws, the raw LicenseClass stays in the text.
                    licenseType = _monitorMgr.ConsoleEngine.RestrictionsManager.GetClassFriendlyName(licenseType);
                }
                catch (Exception) { }//Don't throw


                licenseInfo = string.Format("Class type: {0}, Exp. {1}", licenseType, expiredTime);
            }

            return licenseInfo;
        }

        /// <summary>
        /// QueueSafeInvoke re-queues the call onto the UI thread and returns true when called off
        /// it. Each pair with a response, a client id and a cluster site is pushed to the monitors
        /// grid by site and monitor id. Other pairs are skipped. An exception stops the rest of the
        /// list without reaching the caller.
        /// </summary>
        private void RefreshMonitorUI(List<KeyValuePair<WcfDorveTiaClientManager, MonitorStatusResponse>> monitorStatusResults)
        {
            if (this.QueueSafeInvoke(monitorStatusResults))
                return;

            if (monitorStatusResults != null)
            {
                try
                {
                    foreach (var item in monitorStatusResults)
                    {
                        MonitorStatusResponse monitorStatus = item.Value;
                        WcfDorveTiaClientManager monitorClient = item.Key;

                        if (monitorStatus != null && monitorClient != null && monitorClient.ClientId.IsNullOrEmpty() == false &&
                            monitorClient.ClientConfig != null && monitorClient.ClientConfig.ClusterSite.IsNullOrEmpty() == false)
                        {
                            string siteId = monitorClient.ClientConfig.ClusterSite;
                            string monitorId = monitorClient.ClientId;
                            
                            //Exception occurred.
                            string exceptionFailureMessage = null;
                            // A response carrying ExceptionData gets an extra status row with its
                            // message and the current local time, so Status must not be null.
                            if (monitorStatus != null && monitorStatus.ExceptionData != null)
                            {
                                exceptionFailureMessage = monitorStatus.ExceptionData.Message;
                                monitorStatus.Status.Add(new MonitorStatus(exceptionFailureMessage, DateTime.Now.ToString()));
                            }
                            else if (monitorStatus == null)
                            {
                                monitorStatus = new MonitorStatusResponse()
                                {
                                    HasErrors = true,
                                    ExceptionData = new ExceptionDetail(new System.NullReferenceException()),
                                    HasConnectionFailure = false,
                                    License = new License.WS.Shared.DataContracts.LicenseInfo(),
                                    LoginInfo = new LoginInfoResponse(),
                                    Restrictions = new LicenseRestrictions(),
                                    Status = new List<MonitorStatus>(),
                                    Summary = new MonitorStatusSummary("N/A", "N/A", "N/A", "N/A", "N/A", true, "N/A", null)

                                };
                            }

                            ucSiteMonitorsGrid1.RefreshUI(siteId, monitorId, monitorStatus);
                        }
                      
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        public event EventHandler<RetrieveSitesStatusCompletedEventArgs> OnRetrieveSitesStatusCompleted;

        private void RaiseOnRetrieveSitesStatusCompleted()
        {
            // Moves the raise onto the UI thread first, because data-source refresh completion can
            // arrive from another thread.
            if (this.QueueSafeInvoke())
                return;

            if (OnRetrieveSitesStatusCompleted != null)
            {
                OnRetrieveSitesStatusCompleted(this, new RetrieveSitesStatusCompletedEventArgs());
            }
        } 

        /// <summary>
        /// Both loading calls only pass through to the data-sources grid.
        /// </summary>
        public void EndLoadingSitesStatusData()
        {
            ucSiteDataSourcesGrid1.EndLoadingSitesStatusData();
        }

        public void StartLoadingSitesStatusData()
        {
            ucSiteDataSourcesGrid1.StartLoadingSitesStatusData();
        }

        /// <summary>
        /// One button does both jobs, based on _searchEnabled. In search mode with only the
        /// watermark showing, it returns without changing state. Otherwise it searches, updates the
        /// label and navigation images, and the state flag is flipped at the end.
        /// </summary>
        private void searchImageButton_Click(object sender, EventArgs e)
        {
            if (_searchEnabled)
            {
                ClearButtonClick(sender, e);
                
            }
            else
            {
                if (searchTextBox.Text == "Search" && searchTextBox.ForeColor == SystemColors.ScrollBar)
                {
                    return; // Nothing to do.
                }

                //The search options are provided by the user.
                var searchStr = searchTextBox.Text;
                UpdateResultsLabel(ucSiteMonitorsGrid1.Search(searchStr));
                EnableDisableNavButtons();
                // Set directly because UpdateResultsLabel ignores empty text, so a search with no
                // matches would otherwise leave the old count showing.
                if (ucSiteMonitorsGrid1.GetFilteredCount() == 0)
                {
                    resultsCountLabel.Text = "0";
                }
            }
            this._searchEnabled = !this._searchEnabled;
            UpdateSearchImageButton(this._searchEnabled);
        }

        private void ClearButtonClick(object sender, EventArgs e)
        {
            // Resets the label, both navigation images, the grid filter and the box, then raises
            // OnTextBoxClear with the original sender.
            resultsCountLabel.Text = string.Empty;
            buttonUp.Image = Resources.btnUpDisabled;
            buttonDown.Image = Resources.btnDownDisabled;
            ucSiteMonitorsGrid1.ClearFiltered();
            searchTextBox.ResetSearchBox();
            if (OnTextBoxClear != null)
            {
                OnTextBoxClear(sender, e);
            }
            this._searchEnabled = false;
        }

        private void UpdateSearchImageButton(bool searchEnabled)
        {
            btnSearchClear.Image = searchEnabled ? Resources.btnClear : Resources.searchIcon;
        }

        /// <summary>
        /// Any key takes the box out of watermark mode. Enter with non-empty text searches and
        /// switches to clear mode, but unlike the button path it does not recompute the navigation
        /// images.
        /// </summary>
        private void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (OnTextBoxKeyPress != null)
            {
                OnTextBoxKeyPress(sender, e);
            }
            if (searchTextBox.WaterMarkMode)
            {
                searchTextBox.WaterMarkMode = false;
            }
           
            if (e.KeyCode == Keys.Return && string.IsNullOrEmpty(searchTextBox.Text) == false)
            {
                var str = searchTextBox.Text;

                UpdateResultsLabel(ucSiteMonitorsGrid1.Search(str));
                this._searchEnabled = true;
                UpdateSearchImageButton(this._searchEnabled);
            }
        }

        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Emptying the box by hand behaves like pressing clear.
            if (String.IsNullOrEmpty(searchTextBox.Text))
            {
                UpdateSearchImageButton(false);
                ClearButtonClick(sender, e);
            }
        }

        private void ButtonDown_Click(object sender, EventArgs e)
        {
            // The grid moves the selection and returns the label text; the button images are then
            // recomputed for the new position.
            UpdateResultsLabel(ucSiteMonitorsGrid1.ButtonDownClick());
            EnableDisableNavButtons();
        }

        private void ButtonUp_Click(object sender, EventArgs e)
        {
            UpdateResultsLabel(ucSiteMonitorsGrid1.ButtonUpClick());
            EnableDisableNavButtons();
        }


        /// <summary>
        /// Images follow the grid's selected position against the match count. With 5 matches:
        /// position 1 (or less) gives up disabled and down enabled; 3 gives both enabled; 5 gives
        /// up enabled and down disabled. No matches disables both.
        /// </summary>
        private void EnableDisableNavButtons()
        {
            var filteredCount = ucSiteMonitorsGrid1.GetFilteredCount();
            var currentSelected = ucSiteMonitorsGrid1.SelectedNode;
            if (filteredCount == 0)
            {
                buttonUp.Image = Resources.btnUpDisabled;
                buttonDown.Image = Resources.btnDownDisabled;
            }
            else if (currentSelected <= 1)
            {
                buttonDown.Image = Resources.btnDownEnabled;
                buttonUp.Image = Resources.btnUpDisabled;
                
            }
            else if (currentSelected > 1 && currentSelected < filteredCount)
            {
                buttonUp.Image = Resources.btnUpEnabled;
                buttonDown.Image = Resources.btnDownEnabled;
            }
            else
            {
                buttonUp.Image = Resources.btnUpEnabled;
                buttonDown.Image = Resources.btnDownDisabled;
            }
            
        }

        private void UpdateResultsLabel(string text)
        {
           
            // Null or empty text leaves the label's previous value in place.
            if (string.IsNullOrEmpty(text) == false)
            {
                resultsCountLabel.Text = text;
                
            }
            
        }
        
    }

    /// <summary>
    /// Carries no data; it only signals that the site status retrieval finished.
    /// </summary>
    public class RetrieveSitesStatusCompletedEventArgs : EventArgs
    {
    }

}    
