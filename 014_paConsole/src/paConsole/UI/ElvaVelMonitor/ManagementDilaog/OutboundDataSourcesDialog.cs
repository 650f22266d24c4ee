/*
 * Shows the outbound-ready machines of one site and marks each as connected or disconnected. Init
 * stores the engine, monitor manager and site ID, then starts a background fetch. The fetch asks
 * the site's monitor client for its disconnected sources and rebuilds the machine list by matching
 * FQDNs. LoadDataSources then applies the checkbox and search filters and passes the result to the
 * grid. Refresh repeats the fetch and so relies on the fields that Init set, while the filter
 * controls only re-run LoadDataSources on the list already fetched.
 */
using CommonControls;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using log4net;
using paConsole.UI.ElvaVelMonitor.StatusDialog;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.General;
using Calnorix.ZalriVio.Master.Client;
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public class OutboundDataSourcesDialog : MetroForm
    {
        private readonly ucSiteOutboundDataSourcesGrid dataSourcesGrid;
        /// <summary>
        /// Makes Init run once; later calls return at once and their arguments are ignored.
        /// </summary>
        private bool initDone;
        private paConsoleEngine consoleEngine;
        private BelmeZoManager monitorManager;
        private string siteId;

        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IContainer components;
        private StyleManagerAmbient styleManager1;
        private CheckBoxX cbxShowDisconnectedOnly;
        private TextBoxXEx searchTextBox;
        private Panel filtersPanel;
        private Panel dataSourcesPanel;
        private ButtonX RefreshButton;

        public OutboundDataSourcesDialog()
        {
            InitializeComponent();
            this.dataSourcesGrid = new ucSiteOutboundDataSourcesGrid
            {
                Dock = DockStyle.Fill
            };
            this.dataSourcesPanel.Controls.Add(this.dataSourcesGrid);
            this.cbxShowDisconnectedOnly.Checked = true;
        }

        public void Init(paConsoleEngine consoleEngine, BelmeZoManager monitorManager, string siteId)
        {
            if (this.initDone)
            {
                return;
            }

            
            this.consoleEngine = consoleEngine ?? throw new ArgumentNullException(nameof(consoleEngine));
            this.monitorManager = monitorManager ?? throw new ArgumentNullException(nameof(monitorManager));
            this.siteId = siteId ?? throw new ArgumentNullException(nameof(siteId));

            // Progress is shown on the calling thread while the fetch runs on a pool thread;
            // HideProgress receives true when the fetch failed.
            this.dataSourcesGrid.ShowProgress();
            Task.Run(() =>
            {
                bool isSucceed = TryGetOutboundDisconnectedSources(this.consoleEngine, this.monitorManager, this.siteId);
                this.dataSourcesGrid.HideProgress(!isSucceed);
            });

            // Set as soon as the fetch is scheduled, not when it finishes.
            this.initDone = true;
        }

        private bool TryGetOutboundDisconnectedSources(paConsoleEngine consoleEngine, BelmeZoManager monitorManager, string siteId)
        {
            // On failure the previous dataSources list and the grid stay as they were.
            if (TryGetOutboundDisconnectedSources(consoleEngine.MasterSvc.CurrentMasterDescriptor, monitorManager, siteId, out var outboundDisconnectedSources))
            { 
                // With outbound communication disabled the list is empty whatever the fetch
                // returned; otherwise each machine whose SiteId equals siteId ignoring case and
                // that is OutboundReady becomes one entry.
                this.dataSources = consoleEngine.AgentSettingsComponent.AgentSettings.EnableOutboundCommunication ? (from machine in consoleEngine.ComputersComponent.ComputerItems where string.Equals(machine.SiteId, siteId, StringComparison.OrdinalIgnoreCase) && machine.OutboundReady select machine).Select((cuComputerTreeItem machine) => GetDataSourceFromMachine(machine, outboundDisconnectedSources)).ToList() : new List<OutboundDataSource>();

                // Runs on the pool thread; LoadDataSources starts with QueueSafeInvoke and returns
                // early when that call returns true.
                this.LoadDataSources();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the descriptor is non-null, a client manager is found under the
        /// MonitorId string and the response has a non-null Sources list; an empty list still
        /// counts as success. Any exception is logged and yields false.
        /// </summary>
        private static bool TryGetOutboundDisconnectedSources(NotifierDescriptor notifierDescriptor, BelmeZoManager monitorManager, string siteId, out List<OutboundDisconnectedSourcesInfo> outboundDisconnectedSources)
        {
            outboundDisconnectedSources = null;

            try
            {
                if (notifierDescriptor != null)
                {
                    if (monitorManager.TryGetClientManager(notifierDescriptor.MonitorId.ToString(), out WcfDorveTiaClientManager wcfAgentSettingsClient))
                    {
                        Logger.Debug("event_name=GetOutboundDisconnectedSources");

                        // Times the service call for the total_time field of the debug log.
                        Stopwatch sw = Stopwatch.StartNew();
                        OutboundDisconnectedSourcesResponse response =
                            wcfAgentSettingsClient.GetOutboundDisconnectedSources(new OutboundDisconnectedSourcesRequest
                            {
                                SiteId = siteId
                            });
                        outboundDisconnectedSources = response.Sources?.ToList();

                        Logger.Debug($"event_name=GotOutboundDisconnectedSources count={outboundDisconnectedSources?.Count} total_time={sw.ElapsedMilliseconds}");

                        return outboundDisconnectedSources != null;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("event_name=GetOutboundDisconnectedSourcesFailed", ex);
            }

            return false;
        }

        private static OutboundDataSource GetDataSourceFromMachine(cuComputerTreeItem machine, IEnumerable<OutboundDisconnectedSourcesInfo> outboundDisconnectedSources)
        {
            // A machine is Disconnected when any reported Name equals its sFQDN ignoring case, so
            // "HOST1.x" matches "host1.X"; the entry itself shows sName, not the FQDN. Each
            // machine scans the whole list.
            eClientState sourceStatus = outboundDisconnectedSources.Any(o => string.Equals(o.Name, machine.sFQDN, StringComparison.OrdinalIgnoreCase)) ? eClientState.Disconnected : eClientState.Connected;
            return new OutboundDataSource(machine.sName, sourceStatus, machine.LastOutboundConnectionDate);
        }

        private void OutboundDataSourcesDialog_Load(object sender, EventArgs e)
        {
        }

        private void OutboundDataSourcesDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void cbxShowDisconnectedOnly_CheckedChanged(object sender, EventArgs e)
        {
            this.LoadDataSources();
        }

        private void searchTextBox_ButtonCustomClick(object sender, EventArgs e)
        {
            this.LoadDataSources();
        }

        private void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.LoadDataSources();
            }
        }

        private void LoadDataSources()
        {
            if (this.QueueSafeInvoke())
            {
                return;
            }

            // Filters below stay lazy until ToList, so the grid gets a snapshot of the current
            // list.
            IEnumerable<OutboundDataSource> dataSources = new EnumerableQuery<OutboundDataSource>(this.dataSources);
            if (this.cbxShowDisconnectedOnly.Checked)
            {
                dataSources = dataSources.Where(o => o.StatusValue == eClientState.Disconnected);
            }

            if (!string.IsNullOrWhiteSpace(this.searchTextBox.Text))
            {
                // Upper-casing both sides makes the match case-insensitive: a search of " web "
                // becomes "WEB" and matches a machine named "Web01".
                var text = this.searchTextBox.Text.Trim().ToUpper();
                dataSources = dataSources.Where(o => o.MachineName.Trim().ToUpper().Contains(text));
            }

            this.dataSourcesGrid.Init(dataSources.ToList());
        }

        /// <summary>
        /// Replaced as a whole by each successful fetch and only read by LoadDataSources.
        /// </summary>
        private List<OutboundDataSource> dataSources = new List<OutboundDataSource>();

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            this.dataSourcesGrid.ShowProgress();
            // Uses consoleEngine, monitorManager and siteId as stored by Init.
            Task.Run(() =>
            {
                bool isSucceed = TryGetOutboundDisconnectedSources(this.consoleEngine, this.monitorManager, this.siteId);
                this.dataSourcesGrid.HideProgress(!isSucceed);
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the handlers for the checkbox, the search box, the Refresh
        /// button and the form; KeyPreview lets the form's KeyDown see Escape before the focused
        /// child does.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutboundDataSourcesDialog));
            this.styleManager1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.cbxShowDisconnectedOnly = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.filtersPanel = new System.Windows.Forms.Panel();
            this.RefreshButton = new DevComponents.DotNetBar.ButtonX();
            this.dataSourcesPanel = new System.Windows.Forms.Panel();
            this.searchTextBox = new CommonControls.TextBoxXEx();
            this.filtersPanel.SuspendLayout();
            this.SuspendLayout();
            // cbxShowDisconnectedOnly
            this.cbxShowDisconnectedOnly.BackColor = System.Drawing.Color.Transparent;
            this.cbxShowDisconnectedOnly.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxShowDisconnectedOnly.Location = new System.Drawing.Point(127, 7);
            this.cbxShowDisconnectedOnly.Margin = new System.Windows.Forms.Padding(4);
            this.cbxShowDisconnectedOnly.Name = "cbxShowDisconnectedOnly";
            this.cbxShowDisconnectedOnly.Size = new System.Drawing.Size(227, 26);
            this.cbxShowDisconnectedOnly.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.cbxShowDisconnectedOnly.TabIndex = 0;
            this.cbxShowDisconnectedOnly.Text = "Show Disconnected Only";
            this.cbxShowDisconnectedOnly.CheckedChanged += new System.EventHandler(this.cbxShowDisconnectedOnly_CheckedChanged);
            // filtersPanel
            this.filtersPanel.BackColor = System.Drawing.Color.Transparent;
            this.filtersPanel.Controls.Add(this.RefreshButton);
            this.filtersPanel.Controls.Add(this.cbxShowDisconnectedOnly);
            this.filtersPanel.Controls.Add(this.searchTextBox);
            this.filtersPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filtersPanel.Location = new System.Drawing.Point(0, 0);
            this.filtersPanel.Margin = new System.Windows.Forms.Padding(4);
            this.filtersPanel.Name = "filtersPanel";
            this.filtersPanel.Padding = new System.Windows.Forms.Padding(5, 5, 0, 2);
            this.filtersPanel.Size = new System.Drawing.Size(912, 39);
            this.filtersPanel.TabIndex = 0;
            // RefreshButton
            this.RefreshButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.RefreshButton.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.RefreshButton.Image = global::paConsole.UI.Properties.Resources.Refresh_16;
            this.RefreshButton.Location = new System.Drawing.Point(12, 5);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(99, 28);
            this.RefreshButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.RefreshButton.TabIndex = 2;
            this.RefreshButton.Text = "Refresh";
            this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // dataSourcesPanel
            this.dataSourcesPanel.BackColor = System.Drawing.Color.Transparent;
            this.dataSourcesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataSourcesPanel.Location = new System.Drawing.Point(0, 39);
            this.dataSourcesPanel.Margin = new System.Windows.Forms.Padding(4);
            this.dataSourcesPanel.Name = "dataSourcesPanel";
            this.dataSourcesPanel.Size = new System.Drawing.Size(912, 282);
            this.dataSourcesPanel.TabIndex = 1;
            // searchTextBox
            this.searchTextBox.BackColor = System.Drawing.Color.White;
            this.searchTextBox.Border.Class = "TextBoxBorder";
            this.searchTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.searchTextBox.ButtonCustom.Checked = true;
            this.searchTextBox.ButtonCustom.Image = global::paConsole.UI.Properties.Resources.searchFilter;
            this.searchTextBox.ButtonCustom.Visible = true;
            this.searchTextBox.ClickableText = null;
            this.searchTextBox.DisabledBackColor = System.Drawing.Color.White;
            this.searchTextBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.searchTextBox.ForeColor = System.Drawing.Color.Black;
            this.searchTextBox.Location = new System.Drawing.Point(445, 5);
            this.searchTextBox.Margin = new System.Windows.Forms.Padding(4);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.PreventEnterBeep = true;
            this.searchTextBox.Size = new System.Drawing.Size(467, 22);
            this.searchTextBox.TabIndex = 1;
            this.searchTextBox.WatermarkImageAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.searchTextBox.WatermarkText = "Search";
            this.searchTextBox.ButtonCustomClick += new System.EventHandler(this.searchTextBox_ButtonCustomClick);
            this.searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchTextBox_KeyDown);
            // OutboundDataSourcesDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(912, 321);
            this.Controls.Add(this.dataSourcesPanel);
            this.Controls.Add(this.filtersPanel);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(927, 358);
            this.Name = "OutboundDataSourcesDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Outbound Machines";
            this.Load += new System.EventHandler(this.OutboundDataSourcesDialog_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OutboundDataSourcesDialog_KeyDown);
            this.filtersPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
