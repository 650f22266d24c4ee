using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using DevComponents.DotNetBar;
using log4net;
using paConsole.UI.ElvaVelMonitor;
using paConsole.UI.ElvaVelMonitor.MonitorStatusView;
using paConsole.UI.IncidentsViewer.Controls;
using paConsole.UI.Procedures;
using paConsole.UI.Properties;
using paConsole.UI.SecurityPolicy;
using paConsole.UI.TreeViews;
using paConsole.UI.Views.Events;
using paConsole.UI.Views.RDP;
using paConsole.UI.Wizards;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using CalnoRix.Services;

namespace paConsole.UI.GarmeRo
{
    public partial class ucTreeViews : UserControl, A.ELV
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private paConsoleEngine m_SXConsoleEngine;
        private ZalriVioUIManager m_UIManager;

        private eUserView _currentUserView;
        private PictureBox m_monitorIcon;
        private ToolTip toolTip1;

        private IIndependentSitesHelper m_independentSitesHelper;

        private int m_switchViewExpandedWidthRestore;
        private bool m_bBlockSwitchViewRecalc;
        private ucSwitchViews m_switchView;

        public ucTreeViews()
        {
            InitializeComponent();
            splitContainer1.Panel2Collapsed = true;
            splitContainer1.IsSplitterFixed = true;
            m_switchViewExpandedWidthRestore = Width;
            m_independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();

        }
        #region LateInit

        /// <summary>
        /// Each LateInit method creates its tree on demand and docks it into the tab panel that
        /// GetTabItemByUserView maps to that view.
        /// </summary>
        public void LateInitRDPView(IRDPControl rdpControl)
        {
            m_ucRDPRepository = new ucRDPRepository();
            tabControlPanel2.Controls.Add(m_ucRDPRepository);

            m_ucRDPRepository.Dock = DockStyle.Fill;
            m_ucRDPRepository.Location = new System.Drawing.Point(1, 1);
            m_ucRDPRepository.Name = "ucRDPTreeView1";
            m_ucRDPRepository.Size = new System.Drawing.Size(250, 376);
            m_ucRDPRepository.TabIndex = 1;

            m_ucRDPRepository.Init(m_UIManager, rdpControl);
            m_ucRDPRepository.SelectStartSessionTree();
        }

        public void LateInitActionsView()
        {
            m_ucInstructionsRepository = new ucInstructionsRepository();
            tabControlPanel6.Controls.Add(m_ucInstructionsRepository);
            m_ucInstructionsRepository.BackColor = System.Drawing.Color.White;
            m_ucInstructionsRepository.Dock = DockStyle.Fill;
            m_ucInstructionsRepository.Location = new System.Drawing.Point(1, 1);
            m_ucInstructionsRepository.Name = "ucInstructionsRepository1";
            m_ucInstructionsRepository.Size = new System.Drawing.Size(250, 376);
            m_ucInstructionsRepository.TabIndex = 1;

            m_ucInstructionsRepository.Init(m_toolBarOperations);
        }


        public void LateInitEventsView(IEventsControl eventsControl)
        {
            m_ucEventsBrowser = new ucEventsBrowser();
            tabControlPanel4.Controls.Add(m_ucEventsBrowser);

            m_ucEventsBrowser.Dock = DockStyle.Fill;
            m_ucEventsBrowser.Location = new System.Drawing.Point(1, 1);
            m_ucEventsBrowser.Name = "ucEventsBrowser1";
            m_ucEventsBrowser.Size = new System.Drawing.Size(250, 376);
            m_ucEventsBrowser.TabIndex = 1;

            m_ucEventsBrowser.Init(m_SXConsoleEngine, eventsControl);
        }

        public void LateInitControllersView()
        {
            m_ucControllersRepository = new ucControllersRepository();
            tabControlPanel3.Controls.Add(m_ucControllersRepository);

            m_ucControllersRepository.Dock = DockStyle.Fill;
            m_ucControllersRepository.Location = new System.Drawing.Point(1, 1);
            m_ucControllersRepository.Name = "ucControllersRepository1";
            m_ucControllersRepository.Size = new System.Drawing.Size(250, 376);
            m_ucControllersRepository.TabIndex = 1;

            m_ucControllersRepository.Init(m_UIManager, m_SXConsoleEngine);
        }

        /// <summary>
        /// The security view is given the repository and then told that its configuration has
        /// loaded, so it can populate the tree that now exists.
        /// </summary>
        public void LateInitSecurityView(ISecurityView securityView)
        {
            m_ucSecurityRepository = new ucSecurityRepository();
            tabControlPanel5.Controls.Add(m_ucSecurityRepository);

            m_ucSecurityRepository.Dock = DockStyle.Fill;
            m_ucSecurityRepository.Location = new System.Drawing.Point(1, 1);
            m_ucSecurityRepository.Name = "ucSecurityRepository1";
            m_ucSecurityRepository.SelectedNode = null;
            m_ucSecurityRepository.Size = new System.Drawing.Size(250, 376);
            m_ucSecurityRepository.TabIndex = 1;

            m_ucSecurityRepository.Init(m_UIManager);
            securityView.SetSecurityRepository(m_ucSecurityRepository);
            securityView.OnConfigurationLoaded();
        }

        public void LateInitIncidentsView(IIncidentView incidentsView)
        {
            m_ucIncidentsRepository = new ucIncidentsRepository();
            tabControlPanel7.Controls.Add(m_ucIncidentsRepository);

            m_ucIncidentsRepository.Dock = DockStyle.Fill;
            m_ucIncidentsRepository.Location = new System.Drawing.Point(1, 1);
            m_ucIncidentsRepository.Name = "ucIncidentsRepository1";
            m_ucIncidentsRepository.SelectedNode = null;
            m_ucIncidentsRepository.Size = new System.Drawing.Size(250, 376);
            m_ucIncidentsRepository.TabIndex = 1;

            m_ucIncidentsRepository.Init(m_SXConsoleEngine);
            incidentsView.SetIncidentsRepository(m_ucIncidentsRepository);
        }
        #endregion
        /// <summary>
        /// This accessor throws until InitControls has assigned the UI manager, so
        /// LateInitActionsView must not be called before InitControls.
        /// </summary>
        private ToolBarOperations m_toolBarOperations
        {
            get
            {
                if (m_UIManager == null)
                {
                    throw new Exception("UI manager is not initialized yet.");
                }

                return m_UIManager.ToolBarOperations;
            }
        }
        #region Init

        /// <summary>
        /// This must run before any LateInit method, because they read m_UIManager and
        /// m_SXConsoleEngine. The lamp and the tooltip are created here, so lamp events and
        /// expansion changes before this call find them null.
        /// </summary>
        public void InitControls(paConsoleEngine engine, ZalriVioUIManager manager, paConsole.UI.Views.IMainViewControl mainViewControl)
        {
            m_SXConsoleEngine = engine;
            m_UIManager = manager;
            m_UIManager.ViewChanged += m_UIManager_ViewChanged;
            m_toolBarOperations.IncidentsOperations.OperationInvoked += new EventHandler<ToolBarOperationEventArgs<eToolBarIncidentsOperations>>(IncidentsOperations_OperationInvoked);

            m_ucComputersRepository.Init(m_UIManager, mainViewControl);

            m_monitorsStatusView.Init(m_SXConsoleEngine, m_UIManager.MonitorUIManager as BelmeZoManager);

            InitMonitorLampIcon();

            toolTip1 = new ToolTip();

            m_monitorsStatusView.MonitorIndicationUpdated += new EventHandler(m_monitorsStatusView_MonitorIndicationUpdated);
        }

        #region monitor Icon
        /// <summary>
        /// The lamp is shown only in the collapsed title. When expanded, the full monitor status
        /// view shows the state, so the lamp is not updated.
        /// </summary>
        void m_monitorsStatusView_MonitorIndicationUpdated(object sender, EventArgs e)
        {
            if (this.IsExpanded)
            {
                return;
            }

            eMonitoringstatus status = m_monitorsStatusView.GetMonitorsStatus();
            UpdateMonitorLampContent(status);
        }

        /// <summary>
        /// The lamp is created here but not yet added to any panel. AddIndependentSiteStateToTitle
        /// adds it when the panel collapses.
        /// </summary>
        void InitMonitorLampIcon()
        {
            m_monitorIcon = new PictureBox()
            {
                Width = 23,
                Height = 23,
                BackColor = Color.FromArgb(230, 236, 240),
                Location = new Point(0, 2),
                SizeMode = PictureBoxSizeMode.CenterImage
            };

            m_monitorIcon.MouseHover += new EventHandler(m_monitorLamp_MouseHover);
            m_monitorIcon.Click += new EventHandler(m_monitorsStatusView.lblInactive_Click);
            m_monitorIcon.MouseLeave += new EventHandler(m_monitorLamp_MouseLeave);
        }

        void m_monitorLamp_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            string tooltip = m_monitorsStatusView.GetToolTipText();
            toolTip1.SetToolTip(m_monitorIcon, tooltip);
            m_monitorIcon.BackColor = Color.FromArgb(242, 249, 255);
        }

        void m_monitorLamp_MouseLeave(object sender, EventArgs e)
        {
            m_monitorIcon.BackColor = Color.FromArgb(230, 236, 240);
        }
        #endregion


        private void m_UIManager_ViewChanged(object sender, ChangeViewEventArgs e)
        {
            ChangeView(e.UserView, e.Arg);
        }

        /// <summary>
        /// The view is recorded even when it has no tab, in which case the selected tab and the
        /// titles stay unchanged.
        /// </summary>
        private void ChangeView(eUserView userView, object param)
        {
            _currentUserView = userView;
            TabItem newTab = GetTabItemByUserView(userView);
            if (newTab == null)
            {
                return;
            }

            tabControl1.SelectedTab = newTab;

            expandablePanel1.Text = newTab.Text;
            // The Computers view shows an empty title bar, while the collapsed text still uses the
            // tab name.
            expandablePanel1.TitleText = userView == eUserView.Computers ? string.Empty : newTab.Text;
        }

        private TabItem GetTabItemByUserView(eUserView view)
        {
            switch (view)
            {
                case eUserView.Computers:
                    return tabMyOrganization ;
                case eUserView.RDP:
                    return tabRDP;
                case eUserView.Actions:
                    return tabActions;
                case eUserView.Events:
                    return tabEvents;
                case eUserView.Controllers:
                    return tabControllers;
                case eUserView.SecurityPolicy:
                    return tabSecurityPolicy;
                case eUserView.Incidents:
                    return tabIncidents;
                default:
                    return null;
            }
        }
        #region module variables

        private ucSecurityRepository m_ucSecurityRepository = null;
        private ucComputersRepository m_ucComputersRepository = null;
        private ucRDPRepository m_ucRDPRepository = null;
        private ucControllersRepository m_ucControllersRepository = null;
        private ucInstructionsRepository m_ucInstructionsRepository = null;
        private ucEventsBrowser m_ucEventsBrowser = null;
        private ucIncidentsRepository m_ucIncidentsRepository = null;
        #endregion
        #endregion

        public event EventHandler AddComputerWizardClosed;

        private void m_ucComputersRepository_AddComputerWizardClosed(object sender, EventArgs e)
        {
            if (AddComputerWizardClosed != null)
            {
                AddComputerWizardClosed(sender, e);
            }
        }

        internal void ResetAutoConnectStateAfterLicenseCrossed()
        {
            this.m_ucComputersRepository.ResetAutoConnectStateAfterLicenseCrossed();
        }

        internal Task AddComputers()
        {
            return this.m_ucComputersRepository.AddComputersClick(eAddComputerSource.Grid);
        }

        internal paRepositoryRecord GetRepsitoryRecordByName(string name)
        {
            return this.m_ucComputersRepository.GetRepsitoryRecordByName(name);
        }

        internal paRepositoryRecord OnRDPViewResize(paRepositoryRecord node)
        {
            return this.m_ucRDPRepository.SelectRecordOnSwitchToView(node);
        }

        internal ucSecurityRepository GetSecurityTreeView()
        {
            return m_ucSecurityRepository;
        }
        #region incident module

        private void IncidentsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarIncidentsOperations> e)
        {
            if (e.OperationInfo.OperationType == eToolBarIncidentsOperations.SelectRootFolder)
            {
                m_ucIncidentsRepository.SelectRootFolder();
            }
        }

        internal ucIncidentsRepository GetIncidentsTreeView()
        {
            return m_ucIncidentsRepository;
        }
        #endregion

        #region expandable panel



        public bool IsExpanded { get { return expandablePanel1.Expanded; } }

        public event EventHandler<ExpandedChangeEventArgs> ExpandedChanged;

        private void expandablePanel1_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
            try
            {
                // Below 42 pixels there is no room for the 42-pixel switch-view strip, so the
                // whole update is skipped, including the title-bar changes and the ExpandedChanged
                // event.
                if (this.Height < 42) return;

                int height = 0;
                if (m_switchView != null)
                {
                    // Setting SplitterDistance below raises SplitterMoved, and this flag stops
                    // that handler from recalculating the buttons with a height that is only
                    // partly updated. It must be cleared again before the method leaves.
                    m_bBlockSwitchViewRecalc = true;
                    if (!e.NewExpandedState)
                    {
                        // The width at the moment of collapsing is kept so the switcher can lay
                        // out its buttons for the same width when the pane expands again.
                        m_switchViewExpandedWidthRestore = Width;
                        splitContainer1.Panel2.Size = new Size(43, 320);
                        // When collapsed, the switcher gets a 320-pixel bottom panel, so the
                        // splitter sits 320 pixels above the bottom edge. For example, with a
                        // height of 484 the distance is 164. The splitter is left movable so the
                        // user can resize the button strip.
                        splitContainer1.SplitterDistance = Height - 320;
                        splitContainer1.Panel2Collapsed = false;
                        splitContainer1.IsSplitterFixed = false;
                        height = 320;
                        m_switchView.RecalcVisibleButtons(height);
                    }
                    else
                    {
                        // When expanded, the switcher is a fixed 42-pixel strip at the bottom.
                        // With a height of 484 the splitter distance is 442.
                        splitContainer1.SplitterDistance = Height - 42;
                        splitContainer1.Panel2Collapsed = false;
                        splitContainer1.IsSplitterFixed = true;
                        // When expanded, the switcher lays its buttons out across the width rather
                        // than the height, so the saved width is passed here.
                        m_switchView.RecalcVisibleButtons(m_switchViewExpandedWidthRestore);
                    }

                    m_bBlockSwitchViewRecalc = false;
                }

                // This reads IsExpanded, which is the panel's state after the change, and does not
                // read e.NewExpandedValue.
                if (!IsExpanded)
                {
                    // When collapsed, the site selector leaves the panel and the monitor lamp
                    // takes its place in the title. When the panel expands this is reversed.
                    expandablePanel1.Controls.Remove(m_siteManagerUserControl);
                    AddIndependentSiteStateToTitle();
                }
                else
                {
                    expandablePanel1.Controls.Add(m_siteManagerUserControl);
                    AddSiteManagerUserControltoTreeView();
                    expandablePanel1.Controls.Remove(m_monitorIcon);
                }

                if (ExpandedChanged != null)
                {
                    ExpandedChanged(sender, e);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error during update splitter distance on expandablePanel1_ExpandedChanged in ucTreeView.", ex);
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void AddIndependentSiteStateToTitle()
        {
            // The lamp stays hidden when the "MonitorsStatusView" lockdown key is restricted or
            // all settings are disabled. This is the same key the designer assigns to
            // m_monitorsStatusView.
            if (ADMFactory.HasLockdownRestrictions("MonitorsStatusView") || ADMFactory.IsAllSettingsDisabled())
            {
                return;
            }

            eMonitoringstatus status = m_monitorsStatusView.GetMonitorsStatus();
            UpdateMonitorLampContent(status);
            expandablePanel1.Controls.Add(m_monitorIcon);
        }

        /// <summary>
        /// Any status other than HasWarnings or Valid, including NoMonitors, shows the red light.
        /// </summary>
        private void UpdateMonitorLampContent(eMonitoringstatus monitoringstatus)
        {
            switch (monitoringstatus)
            {
                case eMonitoringstatus.HasWarnings:
                    m_monitorIcon.Image = ucMonitorsStatusView.OrangeImage;
                    break;
                case eMonitoringstatus.Valid:
                    m_monitorIcon.Image = ucMonitorsStatusView.GreenImage;
                    break;
                case eMonitoringstatus.NoMonitors:
                default:
                    m_monitorIcon.Image = ucMonitorsStatusView.RedLight;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// A width of 42 pixels or less counts as collapsed. Crossing that threshold in either
        /// direction toggles the panel, and ExpandedChanged then relays out the switcher. The
        /// buttons are recalculated directly only when the panel stays expanded.
        /// </summary>
        public void RecalcVisibleButtons(int width)
        {
            if (!expandablePanel1.Expanded && width > 42)
            {
                expandablePanel1.Expanded = true;
            }
            else if (expandablePanel1.Expanded && width <= 42)
            {
                expandablePanel1.Expanded = false;
            }
            else if (expandablePanel1.Expanded && m_switchView != null)
            {
                m_switchView.RecalcVisibleButtons(width);
            }
        }

        #region switch view

        internal void SetSwitchView(ucSwitchViews view)
        {
            m_switchViewPanel.Controls.Add(view);
            // The splitter is placed with the same 42 and 320 offsets used in
            // expandablePanel1_ExpandedChanged, so that attaching a switcher while collapsed or
            // expanded gives the same layout as toggling.
            splitContainer1.SplitterDistance = expandablePanel1.Expanded ? Height - 42 : Height - 320;
            splitContainer1.IsSplitterFixed = expandablePanel1.Expanded;
            splitContainer1.Panel2Collapsed = false;
            m_switchView = view;
            m_switchViewPanel.Refresh();

            //Initial RecalcVisibleButtons.
            int height = 0;
            // When expanded, the buttons are laid out by the control's width. When collapsed, they
            // are laid out by the height of the bottom panel.
            if (expandablePanel1.Expanded)
            {
                height = Width;
            }
            else
            {
                height = splitContainer1.Panel2.Height;
                //At start, the height is the default height and when expanded it's updated in the expandablePanel1_ExpandedChanged, but when collapsed we need a delay.
                BeginInvoke((MethodInvoker)OnDelayedButtonRecalc);
            }

            m_switchView.RecalcVisibleButtons(height);
        }

        /// <summary>
        /// This runs after the pending layout is processed. Nudging the splitter by one pixel
        /// forces the panels to resize, so Panel2.Height reflects the real size before the buttons
        /// are recalculated.
        /// </summary>
        private void OnDelayedButtonRecalc()
        {
            splitContainer1.SplitterDistance++;
            m_switchView.RecalcVisibleButtons(splitContainer1.Panel2.Height);
        }

        /// <summary>
        /// This detaches the switcher and returns it still suspended, so the caller can re-host it
        /// without an intermediate layout. It assumes a switcher is attached; m_switchView must not
        /// be null.
        /// </summary>
        internal ucSwitchViews RemoveSwitchView()
        {
            m_switchView.SuspendLayout();
            ucSwitchViews oldSwitchView = m_switchView;
            m_switchViewPanel.Controls.Remove(m_switchView);
            m_switchView = null;
            splitContainer1.Panel2Collapsed = true;
            splitContainer1.IsSplitterFixed = true;

            return oldSwitchView;
        }

        /// <summary>
        /// Only splitter moves made by the user or by layout in collapsed mode trigger a
        /// recalculation. Moves made by code while the block flag is set, or while the splitter is
        /// fixed, are ignored.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!m_bBlockSwitchViewRecalc && m_switchView != null && !splitContainer1.IsSplitterFixed)
            {
                m_switchView.RecalcVisibleButtons(splitContainer1.Panel2.Height);
            }
        }
        #endregion

        private void tabPanelCollections_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Heights outside the range 1 to 320 are ignored, which keeps the switcher within the size
        /// of its collapsed panel.
        /// </summary>
        internal void SetSwitchViewHeightFromCollectionsView(int height)
        {
            if (m_switchView == null) return;

            if (height > 0 && height <= 320)
            {
                splitContainer1.SplitterDistance = this.Height - height;
            }
        }

        internal void UpdateMonitors()
        {
            m_monitorsStatusView.UpdateMonitors();
        }

        #region IndependedtSites
        /// <summary>
        /// The site selector is initialised and shown only in independent-site mode. Otherwise it
        /// stays hidden even while the panel is expanded.
        /// </summary>
        internal void AddSiteManagerUserControltoTreeView()
        {
            if (m_independentSitesHelper.IsIndependentSiteMode)
            {
                m_siteManagerUserControl.Init();
                m_siteManagerUserControl.Visible = true;
                return;
            }
            m_siteManagerUserControl.Hide();
        }

        internal void UpdateIndependedtSiteName()
        {
            m_siteManagerUserControl.UpdateSites();
        }

        /// <summary>
        /// This is the current height of the bottom panel, for example 484 - 442 = 42 when the
        /// panel is expanded.
        /// </summary>
        internal int GetSwitchViewHeight()
        {
            return this.Height - splitContainer1.SplitterDistance;
        }


        #endregion
       
        /// <summary>
        /// This records whether the panel was expanded when CollapseTreeView ran, so ExpandTreeView
        /// reopens it only if it had been open.
        /// </summary>
        bool canExpand = true;
        internal void CollapseTreeView()
        {
            canExpand = expandablePanel1.Expanded;
            expandablePanel1.Expanded = false;
        }
       
        internal void ExpandTreeView()
        {
            if(canExpand)
            {
                expandablePanel1.Expanded = true;
            }
        }
        
    }
}
