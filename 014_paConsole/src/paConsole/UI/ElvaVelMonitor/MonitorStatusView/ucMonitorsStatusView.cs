/*
 * Shows a one-line monitoring indicator whose coloured light and tooltip summarise the monitor
 * clients held by the manager, and opens monitor dialogs when it is clicked. Init must run before
 * anything else: it stores the engine and manager and subscribes to manager, repository and
 * independent-site events, and those handlers feed SetMonitorStatus. That method filters the
 * monitors by site and state and settles on one eMonitoringstatus value. The MonitoringStatus
 * setter raises MonitorIndicationUpdated only when that value changes. Per-monitor state-change
 * handlers are added when configuration loads or a monitor is added, and removed when a monitor is
 * removed.
 */
using DevComponents.DotNetBar;
using log4net;
using paConsole.UI.ElvaVelMonitor.MonitorEventArgs;
using paConsole.UI.ElvaVelMonitor.MonitorStatusView.CertsMessages;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.MonitorStatusView
{
    /// <summary>
    /// Only one value holds at a time. SetMonitorStatus first tests the site selection, then
    /// whether any relevant monitors exist, then whether all are stopped, and only then chooses
    /// among HasErrors, HasWarnings and Valid.
    /// </summary>
    public enum eMonitoringstatus { NoMonitors, Valid,  HasWarnings, HasErrors, AllInStoppedState,SiteIsNotSelectedInIndependentSiteModel }

    public class ucMonitorsStatusView : UserControl
    {
        /// <summary>
        /// Shared indicator images: red for errors and for every early exit of SetMonitorStatus,
        /// orange for warnings, green for valid.
        /// </summary>
        private static readonly Image RedLight = paConsole.UI.Properties.Resources.Red_16x16;
        private static readonly Image GreenImage = paConsole.UI.Properties.Resources.Green_16x16;
        private static readonly Image OrangeImage = paConsole.UI.Properties.Resources.Orange_16x16;
        private static readonly Image IncidentsOffline = paConsole.UI.Properties.Resources.IncidentsOffline_icon;

        IConsoleIndependentSitesHelper _independentSitesHelperConsole;
        IMonitorClientsComponent _monitorClientsComponent;
        /// <summary>
        /// _backColor is the highlight shown on hover. _fcolor equals the designer background and
        /// restores it on mouse leave.
        /// </summary>
        private Color _backColor = Color.FromArgb(242, 249, 255);
        private Color _fcolor = Color.FromArgb(230, 236, 240);
        private paConsoleEngine _engine;
        private BelmeZoManager _belmeZoManager;
        /// <summary>
        /// Backing field for MonitoringStatus. Write through the property so that change
        /// notification fires.
        /// </summary>
        private eMonitoringstatus _monitoringStatusInternal;

        ILog _logger = LogManager.GetLogger("paConsole.UI");

        private ToolTip _tooltiip;
        /// <summary>
        /// Backing delegate for MonitorIndicationUpdated, invoked by OnMonitorStatusUpdated.
        /// </summary>
        private EventHandler _monitorIndicationUpdated;
        private System.ComponentModel.IContainer components;
        private DataGridViewImageColumn dataGridViewImageColumn;
        private PictureBox pictureBoxError;
        private LabelX lblInactive;
        private Panel pnlWarning;
        private StyleManagerAmbient styleManagerWarning;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn;

        /// <summary>
        /// ctor
        /// </summary>
        public ucMonitorsStatusView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases resources and unregisters events
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Removes the handlers registered in Init and on configuration load, so those sources
            // stop calling into a disposed control. The site helper handlers are removed inside
            // the manager null check, since Init sets both together. Any exception is only traced,
            // so disposal never throws to the caller.
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();

                    if (_belmeZoManager != null)
                    {
                        _belmeZoManager.MonitorClientRemoved -= _belmeZoManager_MonitorClientRemoved;
                        _belmeZoManager.MonitorClientAdded -= _belmeZoManager_MonitorClientAdded;
                        _belmeZoManager.MonitorConfigurationLoaded -= belmeZoManager_MonitorConfigurationLoaded;
                        _independentSitesHelperConsole.IsIndependentSiteModeChanged -= OnIsIndependentSiteModeChanged;
                        _independentSitesHelperConsole.ConsoleSiteChanged -= IndependentSites_SiteChanged;
                    }

                    if (_engine != null && _engine.RepositoryTree != null)
                    {
                        _engine.RepositoryTree.RepositoryChanged -= RepositoryTreeOnRepositoryChanged;
                    }
                }

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during dispose ucMonitorsStatusView. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns received events from monitors
        /// </summary>
        public event EventHandler MonitorIndicationUpdated
        {
            add { _monitorIndicationUpdated += value; }
            remove { _monitorIndicationUpdated -= value; }
        }

        /// <summary>
        /// Monitors green, orange or red state
        /// It is the maximum of all events from all monitors
        /// </summary>
        private eMonitoringstatus MonitoringStatus
        {
            get
            {
                return _monitoringStatusInternal;
            }
            set
            {
                // Notification fires only on a real change. For example, Valid to HasWarnings
                // raises MonitorIndicationUpdated once, while a recomputation that yields Valid
                // again raises nothing.
                bool isChanges = false;

                if (!_monitoringStatusInternal.Equals(value))
                {
                    isChanges = true;
                }

                _monitoringStatusInternal = value;

                if (isChanges)
                {
                    OnMonitorStatusUpdated();
                }

            }
        }

        /// <summary>
        /// on state updated
        /// </summary>
        private void OnMonitorStatusUpdated()
        {
            // Subscribers get an empty EventArgs and read the new value through GetMonitorsStatus.
            if (_monitorIndicationUpdated != null)
            {
                _monitorIndicationUpdated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Init the user control
        /// </summary>
        /// <param name="engine"></param>
        public void Init(paConsoleEngine engine, BelmeZoManager manager)
        {
            // The tooltip appears 50 ms after hovering and stays up to 50 seconds. ShowAlways lets
            // it show even when the parent form is not active.
            _tooltiip = new ToolTip()
            {
                Active = true,
                AutomaticDelay = 0,
                AutoPopDelay = 50000,
                InitialDelay = 50,
                ReshowDelay = 50,
                ShowAlways = true
            };
            _engine = engine;
            _belmeZoManager = manager;
            _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>(); ;
            _belmeZoManager.MonitorClientRemoved += _belmeZoManager_MonitorClientRemoved;
            _belmeZoManager.MonitorClientAdded += _belmeZoManager_MonitorClientAdded;
            _belmeZoManager.MonitorConfigurationLoaded += belmeZoManager_MonitorConfigurationLoaded;
            _engine.RepositoryTree.RepositoryChanged += RepositoryTreeOnRepositoryChanged;
            // The helper is fetched as IIndependentSitesHelper and cast with as. It must also
            // implement IConsoleIndependentSitesHelper for the next line and every later site
            // check to work.
            _independentSitesHelperConsole = ServiceDirector.GetService<IIndependentSitesHelper>() as IConsoleIndependentSitesHelper;
            _independentSitesHelperConsole.IsIndependentSiteModeChanged += OnIsIndependentSiteModeChanged;
        }

        private void IndependentSites_SiteChanged(object sender, string e)
        {
            SetMonitorStatus();
        }

        /// <summary>
        /// Only a change to the tree item whose name matches the local FQDN, compared
        /// case-insensitively, refreshes the enabled state. That refresh is marshalled to the main
        /// thread.
        /// </summary>
        private void RepositoryTreeOnRepositoryChanged(object sender, RepositoryChangedEventArgs repositoryChangedEventArgs)
        {
            if (repositoryChangedEventArgs.Child.TreeItemConfiguration.sName.Equals(_independentSitesHelperConsole.LocalFQDN, StringComparison.InvariantCultureIgnoreCase))
            {
                ApplicationRunner.RunOnMainThread(new Action(UpdateUiItemsEnableStats));
            }
        }

        /// <summary>
        /// handles on display sites toggle button status changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsIndependentSiteModeChanged(object sender, IsIndependentSiteModeChangedEventArgs e)
        {
            SetMonitorStatus();
        }

        /// <summary>
        /// Runs once the manager has loaded the monitor configuration. It starts listening for
        /// console site changes, then recomputes with registerEvents true, which subscribes to each
        /// relevant, running monitor's state changes.
        /// </summary>
        private void belmeZoManager_MonitorConfigurationLoaded(object sender, EventArgs e)
        {
            _independentSitesHelperConsole.ConsoleSiteChanged += IndependentSites_SiteChanged;
            SetMonitorStatus(true);
        }

        /// <summary>
        /// Used by the site and mode handlers. It recomputes without adding subscriptions, then
        /// refreshes the enabled state on the main thread, because site selection also decides
        /// whether the label is clickable.
        /// </summary>
        private void SetMonitorStatus()
        {
            SetMonitorStatus(false);
            ApplicationRunner.RunOnMainThread(new Action(UpdateUiItemsEnableStats));
        }

        /// <summary>
        /// Checks the conditions in a fixed order and stops at the first match. The image is set to
        /// red first, so every early return (site not selected, lookup failure, no monitors, all
        /// stopped) leaves the light red. Only IndicateMonitorsState can turn it orange or green.
        /// </summary>
        private void SetMonitorStatus(bool registerEvents)
        {
            pictureBoxError.Image = RedLight;

            // A failure while reading the site helper is logged as a warning. The status keeps its
            // previous value and the image stays red.
            try
            {
                if (_independentSitesHelperConsole.IsIndependentSiteMode && !IndependentSiteSelected())
                {
                    MonitoringStatus = eMonitoringstatus.SiteIsNotSelectedInIndependentSiteModel;
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Warn("Error in SetMonitorStatus Message: " + ex.Message);
                return;
            }

            // Relevant monitors are those of the selected site, or all of them outside
            // independent-site mode, that are not uninstalling.
            List<WcfDorveTiaClientManager> statusMonitorManagedItems =
                _belmeZoManager.GetMonitors()
                    .Where((monitor) => IsRelevantMonitorByConfig(monitor))
                    .Where((monitor) => monitor.State != eMonitorStatus.Uninstalling)
                    .ToList();

            if (!statusMonitorManagedItems.Any())
            {
                MonitoringStatus = eMonitoringstatus.NoMonitors;
                return;
            }

            // monitors is a lazy query over the list and is re-evaluated on each enumeration
            // below. Stopped monitors are excluded from registration and from both counts.
            var monitors = statusMonitorManagedItems.Where(monitor => monitor.State != eMonitorStatus.Stopped);
            if (!monitors.Any())
            {
                MonitoringStatus = eMonitoringstatus.AllInStoppedState;
                return;
            }

            if (registerEvents)
            {
                monitors.ForEach(RegisterMonitorEvent);
            }

            // A version mismatch counts as an error whatever the client state. For example, among
            // three running monitors, one in Error and one in Warning give errorCount 1 and
            // warningCount 1.
            int errorCount = monitors.Count(monitor => (monitor.MonitorClientState == eMonitorClientState.Error || monitor.MismatchVersion));

            int warningCount = monitors.Count(monitor => monitor.MonitorClientState == eMonitorClientState.Warning);

            IndicateMonitorsState(errorCount, warningCount);
        }

        /// <summary>
        /// Errors outrank warnings. For example, errorCount 1 with warningCount 5 still gives
        /// HasErrors and red, 0 and 2 give HasWarnings and orange, and 0 and 0 give Valid and
        /// green.
        /// </summary>
        private void IndicateMonitorsState(int errorCount, int warningCount)
        {
            if (errorCount > 0)
            {
                MonitoringStatus = eMonitoringstatus.HasErrors;
                pictureBoxError.Image = RedLight;
            }
            else if (warningCount > 0)
            {
                MonitoringStatus = eMonitoringstatus.HasWarnings;
                pictureBoxError.Image = OrangeImage;
            }
            else
            {
                MonitoringStatus = eMonitoringstatus.Valid;
                pictureBoxError.Image = GreenImage;
            }
        }

        /// <summary>
        /// Get true if monitor is relevant to the display in DisplaySite mode or in non-display site mode
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private bool IsRelevantMonitorByConfig(WcfDorveTiaClientManager monitor)
        {
            // Outside independent-site mode every monitor counts. Inside it, only monitors whose
            // configured cluster site equals the console's selected site id count, using an
            // ordinal comparison.
            if (!(_independentSitesHelperConsole.IsIndependentSiteMode))
            {
                return true;
            }

            return (string.Equals(monitor.ClientConfig.ClusterSite,_independentSitesHelperConsole.ConsoleSiteId));
        }

        /// <summary>
        /// The text is computed at hover time, so it reflects the status at that moment.
        /// </summary>
        private void SetTooltip(Control c)
        {
            string tooltipStr = GetToolTipText();
            _tooltiip.SetToolTip(c, tooltipStr);
        }

        /// <summary>
        /// Returns a tooltip string according to MonitoringStatus
        /// </summary>
        /// <returns></returns>
        public string GetToolTipText()
        {
            // Valid has no case and keeps the empty string, so a fully healthy state gives an
            // empty tooltip.
            string str = string.Empty;

            switch (MonitoringStatus)
            {
                case (eMonitoringstatus.NoMonitors):
                case (eMonitoringstatus.AllInStoppedState):
                    str = @"There are no active monitors";
                    break;
                case (eMonitoringstatus.HasErrors):
                    str = @"One or more errors were found on Monitor/s";
                    break;
                case (eMonitoringstatus.HasWarnings):
                    str = @"One or more warnings were found on Monitor/s";
                    break;
                case (eMonitoringstatus.SiteIsNotSelectedInIndependentSiteModel):
                    str = @"In order to manage monitors, select a Site in the dropdown list under the Monitoring Status";
                    break;
            }

            return str;
        }

        /// <summary>
        /// Delegate type that carries the event args through RunOnMainThread to OnMonitorAdded_GUI.
        /// </summary>
        private delegate void OnMonitorAddedInvoker(MonitorClientAddedEventArgs e);

        private void _belmeZoManager_MonitorClientAdded(object sender, MonitorClientAddedEventArgs e)
        {
            ApplicationRunner.RunOnMainThread(new OnMonitorAddedInvoker(OnMonitorAdded_GUI), e);
        }

        /// <summary>
        /// If QueueSafeInvoke returns true the handler stops here. Otherwise the new manager is
        /// looked up by client id, subscribed to and the status recomputed. A client id the manager
        /// does not know is ignored.
        /// </summary>
        private void OnMonitorAdded_GUI(MonitorClientAddedEventArgs e)
        {
            if (this.QueueSafeInvoke(e))
            {
                return;
            }

            WcfDorveTiaClientManager monitorClientManager;
            if (_belmeZoManager.TryGetClientManager(e.ClientId, out monitorClientManager))
            {
                monitorClientManager.MonitorClientStateChanged += monitor_MonitorClientStateChanged;
                SetMonitorStatus(false);
            }
        }

        /// <summary>
        /// Unlike the added event, this handler is not passed through RunOnMainThread first and
        /// relies only on QueueSafeInvoke.
        /// </summary>
        private void _belmeZoManager_MonitorClientRemoved(object sender, MonitorClientRemovedEventArgs e)
        {
            if (this.QueueSafeInvoke(sender, e))
            {
                return;
            }

            UnRegisterMonitorEvents(e.ClientId.ToString());
        }

        /// <summary>
        /// Public so it can be attached to each monitor. It recomputes only when the sender is a
        /// client manager, and never adds subscriptions.
        /// </summary>
        public void monitor_MonitorClientStateChanged(object sender, MonitorClientStateChangedEventArgs e)
        {
            if (this.QueueSafeInvoke(sender, e))
            {
                return;
            }

            if (sender is WcfDorveTiaClientManager)
            {
                SetMonitorStatus(false);
            }
        }

        /// <summary>
        /// Looks the manager up by client id string. If it is no longer known, nothing is
        /// unsubscribed and the status is not recomputed.
        /// </summary>
        void UnRegisterMonitorEvents(string clientId)
        {
            WcfDorveTiaClientManager monitorClientManager;
            if (_belmeZoManager.TryGetClientManager(clientId, out monitorClientManager))
            {
                monitorClientManager.MonitorClientStateChanged -= monitor_MonitorClientStateChanged;
                SetMonitorStatus(false);
            }
        }

        /// <summary>
        /// Errors from opening the dialog are shown to the user in a message box instead of being
        /// propagated.
        /// </summary>
        private void ShowNotifierDescriptionDialog()
        {
            try
            {
                using (NotifierDescriptionDialog notifierDescriptionDialog = new NotifierDescriptionDialog())
                {
                    notifierDescriptionDialog.Init(_engine);
                    notifierDescriptionDialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to MouseHover in InitializeComponent, so the highlight and tooltip appear after
        /// the hover delay, not on entry. Users without manage-monitor permission get no hand
        /// cursor, tooltip or highlight.
        /// </summary>
        private void ucMonitorsStatusView_MouseEnter(object sender, EventArgs e)
        {
            if (!SecurityPolicyFactory.Instance.IsAllowManageMonitor())
                return;

            Control control = sender as Control;
            Cursor = Cursors.Hand;
            SetTooltip(control);
            lblInactive.BackColor = _backColor;
            pnlWarning.BackColor = _backColor;
            pictureBoxError.BackColor = _backColor;
        }

        /// <summary>
        /// Handles clicks on both the label and the panel. With no relevant monitors it opens the
        /// description dialog. For any other status, including all stopped, it opens the settings
        /// dialog on ManageMonitors unless ADM lockdown or disabled settings block it.
        /// </summary>
        public void lblInactive_Click(object sender, EventArgs e)
        {
            if (!SecurityPolicyFactory.Instance.IsAllowManageMonitor())
                return;

            if (_independentSitesHelperConsole.IsIndependentSiteMode && !IndependentSiteSelected())
            {
                return;
            }

            try
            {
                // If the Monitors indicator is NoMonitors (Red circle), open the description dialog
                if (MonitoringStatus == eMonitoringstatus.NoMonitors)
                {
                    ShowNotifierDescriptionDialog();
                }
                else
                {
                    //ADM checks
                    if (ADMFactory.HasLockdownRestrictions("TabManageMonitors") || ADMFactory.IsAllSettingsDisabled())
                        return;

                    using (ZalriVioSettingsDialog settingsForm = new ZalriVioSettingsDialog())
                    {
                        settingsForm.Init(_engine, SettingsType.ManageMonitors, null);
                        settingsForm.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to open Monitor Status View", ex);
                MessageBoxEx.Show(ex.Message, @"ZalriVio Console", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Restores _fcolor, matching the designer default. It is skipped for users whose hover
        /// highlight was skipped too.
        /// </summary>
        private void ucMonitorsStatusView_MouseLeave(object sender, EventArgs e)
        {
            if (!SecurityPolicyFactory.Instance.IsAllowManageMonitor())
                return;

            Cursor = Cursors.Default;
            pnlWarning.BackColor = _fcolor;
            lblInactive.BackColor = _fcolor;
            pictureBoxError.BackColor = _fcolor;
        }

        /// <summary>
        /// Read by subscribers of MonitorIndicationUpdated to learn the new status.
        /// </summary>
        public eMonitoringstatus GetMonitorsStatus()
        {
            return MonitoringStatus;
        }

        /// <summary>
        /// Called on the main thread through RunOnMainThread. The label is enabled only when a site
        /// is selected in independent-site mode and the user may manage monitors. lblInactive_Click
        /// repeats both checks, since the panel's own click stays wired.
        /// </summary>
        internal void UpdateUiItemsEnableStats()
        {
            if (_independentSitesHelperConsole.IsIndependentSiteMode && !IndependentSiteSelected())
            {
                lblInactive.Enabled = false;
                pnlWarning.Cursor = Cursors.Arrow;
                return;
            }
            if (SecurityPolicyFactory.Instance.IsAllowManageMonitor())
            {
                lblInactive.Enabled = true;
                pnlWarning.Cursor = Cursors.Hand;
            }
            else
            {
                lblInactive.Enabled = false;
                pnlWarning.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// A null or empty site id both count as no selection.
        /// </summary>
        private bool IndependentSiteSelected()
        {
            return !string.IsNullOrEmpty(_independentSitesHelperConsole.ConsoleSiteId);
        }

        /// <summary>
        /// Designer layout: the light's picture box and the label sit in a top-docked panel. All
        /// three share the click, hover and leave handlers, and their background starts at the same
        /// colour as _fcolor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.lblInactive = new DevComponents.DotNetBar.LabelX();
            this.pnlWarning = new System.Windows.Forms.Panel();
            this.styleManagerWarning = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.dataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).BeginInit();
            this.pnlWarning.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(236)))), ((int)(((byte)(240)))));
            this.pictureBoxError.Location = new System.Drawing.Point(7, 5);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(20, 19);
            this.pictureBoxError.TabIndex = 4;
            this.pictureBoxError.TabStop = false;
            this.pictureBoxError.MouseLeave += new System.EventHandler(this.ucMonitorsStatusView_MouseLeave);
            this.pictureBoxError.MouseHover += new System.EventHandler(this.ucMonitorsStatusView_MouseEnter);
            // 
            // lblInactive
            // 
            this.lblInactive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(236)))), ((int)(((byte)(240)))));
            // 
            // 
            // 
            this.lblInactive.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInactive.ForeColor = System.Drawing.Color.MediumBlue;
            this.lblInactive.Location = new System.Drawing.Point(30, -3);
            this.lblInactive.Name = "lblInactive";
            this.lblInactive.Size = new System.Drawing.Size(183, 28);
            this.lblInactive.TabIndex = 1;
            this.lblInactive.Text = "Monitoring Status";
            this.lblInactive.Click += new System.EventHandler(this.lblInactive_Click);
            this.lblInactive.MouseLeave += new System.EventHandler(this.ucMonitorsStatusView_MouseLeave);
            this.lblInactive.MouseHover += new System.EventHandler(this.ucMonitorsStatusView_MouseEnter);
            // 
            // pnlWarning
            // 
            this.pnlWarning.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(236)))), ((int)(((byte)(240)))));
            this.pnlWarning.Controls.Add(this.lblInactive);
            this.pnlWarning.Controls.Add(this.pictureBoxError);
            this.pnlWarning.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlWarning.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWarning.Location = new System.Drawing.Point(0, 0);
            this.pnlWarning.Name = "pnlWarning";
            this.pnlWarning.Size = new System.Drawing.Size(239, 23);
            this.pnlWarning.TabIndex = 5;
            this.pnlWarning.Click += new System.EventHandler(this.lblInactive_Click);
            this.pnlWarning.MouseLeave += new System.EventHandler(this.ucMonitorsStatusView_MouseLeave);
            this.pnlWarning.MouseHover += new System.EventHandler(this.ucMonitorsStatusView_MouseEnter);
            // 
            // dataGridViewImageColumn
            // 
            this.dataGridViewImageColumn.Name = "dataGridViewImageColumn1";
            // 
            // dataGridViewTextBoxColumn
            // 
            this.dataGridViewTextBoxColumn.Name = "dataGridViewTextBoxColumn1";
            // 
            // ucMonitorsStatusView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(236)))), ((int)(((byte)(240)))));
            this.Controls.Add(this.pnlWarning);
            this.Name = "ucMonitorsStatusView";
            this.Size = new System.Drawing.Size(239, 28);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).EndInit();
            this.pnlWarning.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Adds the per-monitor state handler. SetMonitorStatus uses it when registerEvents is
        /// true, and UnRegisterMonitorEvents removes it again.
        /// </summary>
        private void RegisterMonitorEvent(WcfDorveTiaClientManager monitor)
        {
            monitor.MonitorClientStateChanged += monitor_MonitorClientStateChanged;
        }
    }
}
