/*
 * Builds an events-pane settings panel with three collapsible sections, each a split container
 * whose second pane holds an editor control, plus a retention-period field and a note panel added
 * at the top. Init pulls the current values from the UI manager's private configuration, hands the
 * shared dirty manager to each child editor, records each group panel's base height, and locks the
 * splitters. Save then writes back only what changed: the retention period, the filter-in list,
 * the event-type choices (submitted through the agent event-log settings component) and the
 * frequent-events filter. Init must run before Save or any toggle, since both use the manager and
 * the stored heights.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using paConsole.UI.EventLog;
using paConsole.UI;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class ucEventsSettings : UserControl
    {
        /// <summary>
        /// Text of the label that fills the note panel built by CreateDeprecationNote.
        /// </summary>
        private const string DEPREATION_NOTE = "The Events pane functionality is being deprecated from the Real-Time DX Console. You can now manage all recorded Windows Events directly from the new Event Log Monitoring in DEX, giving you a more powerful and flexible way to track events across your organization. Migrate your existing configurations as soon as possible to avoid disruption.";
        private const string DEPRECATION_LINK = @"https://support.vendor.example/docs/windows-event-log";
        /// <summary>
        /// Resolved from the service director in Init; Save reads its current Object and submits
        /// the rebuilt event-type model through it.
        /// </summary>
        private IAgentEventLogSettingsComponent _component;
        private ZalriVioUIManager m_oUiManager;
        /// <summary>
        /// Local copy of the dirty state; the bIsDirty setter keeps it in step with the dirty
        /// manager.
        /// </summary>
        private bool m_bIsDirty;
        /// <summary>
        /// Stays null until the end of Init, so the dirty flags set while Init loads values never
        /// reach the shared manager.
        /// </summary>
        private DirtyManager dirtyManager;

        /// <summary>
        /// Group panel heights captured in Init while every section is collapsed; each toggle adds
        /// its fixed extra height to these values.
        /// </summary>
        private int _showAdvancedEventTypeEventOptionsHeight;
        private int _showAdvanceExcludedEventsHeight;
        private int _showAdvancedFrequentEventsFilterHeight;
        // The arrow images of the collapsible group panels, set by the constructor.
        private Image _imageCloseHeight;
        private Image _imageOpenHeight;
        private IContainer components;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private DevComponents.Editors.IntegerInput numEventsRetention;

        private LabelX labelX1;
        private ucEventLogFilter ucEventLogFilter1;
        private ucEventLogFilterIn ucEventLogFilterIn1;
        private paConsole.UI.EventLog.ucFrequestEventsFilter ucFrequestEventsFilter1;
        private DevComponents.DotNetBar.Controls.GroupPanel gpEventType;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private ButtonX btnAdvancedEventType;
        private LabelX labelX4;
        private LabelX labelX3;
        private SplitContainer splitContainer1;
        private DevComponents.DotNetBar.Controls.GroupPanel gpExcludedEvents;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel2;
        private ButtonX btnExcludedEvents;
        private LabelX labelX5;
        private SplitContainer splitContainer2;
        private LabelX labelX6;
        private DevComponents.DotNetBar.Controls.GroupPanel gpFrequentEventsFilter;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel3;
        private ButtonX btnAdvanceFrequentEventsFilter;
        private LabelX labelX2;
        private SplitContainer splitContainer3;
        private LabelX labelX7;
        private PanelEx pnlDoc;
        private PanelEx pnlTop;
        private StyleManagerAmbient styleManagerAmbient1;
        private ucLabelHeader ucLabelHeader1;

        public ucEventsSettings()
        {
            _imageCloseHeight = Properties.Resources.Collapse_down;
            _imageOpenHeight = Properties.Resources.Collapse_up;

            InitializeComponent();
            CreateDeprecationNote();
        }

        /// <summary>
        /// Builds a panel 70 pixels high, docked to the top, with the note label filling it and a
        /// 210-pixel link label on its right. Clicking the link hands the address to Process.Start.
        /// Setting the child index to 0 moves the panel to the front of the control collection, and
        /// that order decides how docked controls are laid out.
        /// </summary>
        private void CreateDeprecationNote()
        {
            var color = System.Drawing.Color.FromArgb(255, 248, 220);
            var linkLabel = new LinkLabel
            {
                Dock = DockStyle.Right,
                Width = 210,
                Text = "Learn more about this new feature",
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = color,
                Padding = new Padding(5, 0, 5, 0)
            };
            linkLabel.LinkClicked += (sender, args) =>
            {
                Process.Start(DEPRECATION_LINK);
            };
            var label = new Label
            {
                Dock = DockStyle.Fill,
                Text = DEPREATION_NOTE,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = color,
                Padding = new Padding(10, 5, 5, 5),
            };
            var panel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 70,
                BackColor = color
            };
            panel.Controls.Add(label);
            panel.Controls.Add(linkLabel);
            Controls.Add(panel);
            Controls.SetChildIndex(panel, 0);
        }

        /// <summary>
        /// Shortcut to the event log filter in the private configuration; it throws until Init has
        /// set m_oUiManager.
        /// </summary>
        private CalnoRix.ZalriVio.Common.EventLogFilter Filter => m_oUiManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter;

        public bool bIsDirty
        {
            get => m_bIsDirty;
            // Forwards the value to the dirty manager when one is set, then stores it locally.
            private set
            {
                if(dirtyManager != null)
                    dirtyManager.SetIsDirty(value);
                m_bIsDirty = value;
            }
        }

        /// <summary>
        /// Loads the stored retention period and filter rules into the controls and passes the same
        /// dirty manager to all three child editors. Setting numEventsRetention.Value raises
        /// ValueChanged and sets the flag, so the method clears it at the end. Base heights are
        /// read before the optional expand, so openEvents does not enlarge the stored height of the
        /// frequent-events section.
        /// </summary>
        public void Init(ZalriVioUIManager uiManager, bool openEvents, DirtyManager oDirtyManager)
        {
            _component = ServiceDirector.GetService<IAgentEventLogSettingsComponent>();

            m_oUiManager = uiManager;
            numEventsRetention.Value = m_oUiManager.Engine.ConfigurationManager.PrivateConfig.UserPreferences
                .EventsRetentionPeriod;

            ucEventLogFilterIn1.Init(
                m_oUiManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.GetFilterInRules()
                , oDirtyManager
            );
            ucEventLogFilter1.Init(oDirtyManager);
            ucFrequestEventsFilter1.Init(m_oUiManager, oDirtyManager);

            _showAdvancedEventTypeEventOptionsHeight = gpEventType.Size.Height;
            _showAdvanceExcludedEventsHeight = gpExcludedEvents.Size.Height;
            _showAdvancedFrequentEventsFilterHeight = gpFrequentEventsFilter.Size.Height;

            btnAdvancedEventType.Image = _imageCloseHeight;
            btnExcludedEvents.Image = _imageCloseHeight;
            btnAdvanceFrequentEventsFilter.Image = _imageCloseHeight;

            // Each splitter distance is taken from its editor control's height, then locked so the
            // user cannot drag it.
            splitContainer1.SplitterDistance = ucEventLogFilter1.Height;
            splitContainer1.IsSplitterFixed = true;

            splitContainer2.SplitterDistance = ucEventLogFilterIn1.Height;
            splitContainer2.IsSplitterFixed = true;

            splitContainer3.SplitterDistance = ucFrequestEventsFilter1.Height;
            splitContainer3.IsSplitterFixed = true;

            if (openEvents)
            {
                AdvanceFrequentEventsButtonClickHandler();
            }

            // This reset runs before dirtyManager is assigned, so it changes only the local flag
            // and leaves the shared manager alone.
            bIsDirty = false; //for init
            dirtyManager = oDirtyManager;
        }

        /// <summary>
        /// A rule added in the frequent-events editor is copied into the filter-in list, which
        /// marks that list for saving.
        /// </summary>
        private void ucFrequestEventsFilter1_FilterEntryAdded(object sender, EventLogFilterEventArgs e)
        {
            ucEventLogFilterIn1.AddToList(e.FilterRule);
        }

        /// <summary>
        /// Does nothing when the value equals the stored period. Otherwise it updates the user
        /// preferences, sets the value as the retention toolbar operation's Tag and invokes that
        /// operation, then passes the value to the event log controller if the engine provides one.
        /// </summary>
        private void SaveEventRetention()
        {
            if (numEventsRetention.Value != m_oUiManager.Engine.ConfigurationManager.PrivateConfig.UserPreferences
                .EventsRetentionPeriod)
            {
                m_oUiManager.Engine.ConfigurationManager.PrivateConfig.UserPreferences.EventsRetentionPeriod =
                    numEventsRetention.Value;
                m_oUiManager.ToolBarOperations.EventsOperations[eToolBarEventsOperations.EventsRetention].Tag =
                    numEventsRetention.Value;
                m_oUiManager.ToolBarOperations.EventsOperations.InvokeOperation(
                    eToolBarEventsOperations.EventsRetention);

                var manager = m_oUiManager.Engine.GetProvider<IEventLogController>();
                if (manager != null)
                    manager.EventRetentionPeriod = numEventsRetention.Value;
            }
        }

        /// <summary>
        /// Steps run in order, and the event-type submit is awaited before the frequent-events
        /// settings are written. An exception from any step skips the steps after it and the reset
        /// of bIsDirty; the exception is only written to the trace, so the caller's task still
        /// completes normally.
        /// </summary>
        public async Task Save(AsyncCallback configCallback)
        {
            try
            {
                SaveEventRetention();

                if (ucEventLogFilterIn1.IsDirty)
                {
                    m_oUiManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.FilterIn = ucEventLogFilterIn1.GetFilterList();

                    var manager = m_oUiManager.Engine.GetProvider<IEventLogController>();
                    manager?.ApplySettings(m_oUiManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter);
                }

                if (ucEventLogFilter1.IsDirty)
                {
                    // The model keeps every field of the current object except warning, error and
                    // audit-failure, which come from the editor, and the timestamp, which is set
                    // to the current UTC time.
                    var newModel = _component.Object;

                    var agentEventLogSettings = new AgentEventLogSettingsModel(
                        ucEventLogFilter1.bSendWarningEvents,
                        ucEventLogFilter1.bSendErrorEvents,
                        ucEventLogFilter1.bSendAuditFailureEvents,
                        newModel.SendCriticalEvents,
                        newModel.SendVerboseEvents,
                        DateTime.UtcNow,
                        newModel.CustomEventLogs,
                        newModel.InclusionEventLogs,
                        newModel.CollectionSettings);
                    await _component.SubmitChanges(agentEventLogSettings, configCallback, false);

                    ucEventLogFilter1.SetAsClean();
                }

                if (ucFrequestEventsFilter1.IsDirty)
                {
                    // Writes directly into the shared configuration filter, then lets the editor
                    // reset its own settings.
                    Filter.SmartEventFiltering = ucFrequestEventsFilter1.UseSmartFilteringIsCheck;
                    Filter.DisableShowNotificationFilter = ucFrequestEventsFilter1.DisableShowNotificationFilterCheck;
                    Filter.SmartEventFilteringQueta = ucFrequestEventsFilter1.SmartFilterQuataValue;
                    ucFrequestEventsFilter1.OnResetSettings();
                }

                bIsDirty = false;
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine("Error occurred during Ok button clicked at event log filter dialog. " + exception.Message);
            }
        }

        private void btnAdvancedEventType_Click(object sender, EventArgs e)
        {
            AdvancedButtonClickHandler();
        }

        /// <summary>
        /// Flips whether Panel2 is collapsed, then resizes the group panel. For example, with a
        /// base height of 85, expanding gives 85 + 117 = 202 and collapsing returns it to 85. The
        /// splitter is unlocked while this runs and its distance is restored, because collapsing or
        /// resizing can move it.
        /// </summary>
        public void AdvancedButtonClickHandler()
        {
            splitContainer1.IsSplitterFixed = false;
            var nDistance = splitContainer1.SplitterDistance;
            var bCollapse = !splitContainer1.Panel2Collapsed;
            splitContainer1.Panel2Collapsed = bCollapse;
            gpEventType.Size = new Size(gpEventType.Size.Width, this._showAdvancedEventTypeEventOptionsHeight + (bCollapse ? 0 : 117));
            btnAdvancedEventType.Image = bCollapse ? _imageCloseHeight : _imageOpenHeight;
            splitContainer1.SplitterDistance = nDistance;
            splitContainer1.IsSplitterFixed = true;
        }
        /// <summary>
        /// Works like AdvancedButtonClickHandler, but adds 300 pixels when the excluded-events
        /// section expands.
        /// </summary>
        public void AdvanceExcludedEventsButtonClickHandler()
        {
            splitContainer2.IsSplitterFixed = false;
            var nDistance = splitContainer2.SplitterDistance;
            var bCollapse = !splitContainer2.Panel2Collapsed;
            splitContainer2.Panel2Collapsed = bCollapse;
            gpExcludedEvents.Size = new Size(gpExcludedEvents.Size.Width, this._showAdvanceExcludedEventsHeight + (bCollapse ? 0 : 300));
            btnExcludedEvents.Image = bCollapse ? _imageCloseHeight : _imageOpenHeight;
            splitContainer2.SplitterDistance = nDistance;
            splitContainer2.IsSplitterFixed = true;
        }

        /// <summary>
        /// Works like AdvancedButtonClickHandler, but adds 312 pixels; Init also calls it when
        /// openEvents is true.
        /// </summary>
        public void AdvanceFrequentEventsButtonClickHandler()
        {
            splitContainer3.IsSplitterFixed = false;
            var nDistance = splitContainer3.SplitterDistance;
            var bCollapse = !splitContainer3.Panel2Collapsed;
            splitContainer3.Panel2Collapsed = bCollapse;
            gpFrequentEventsFilter.Size = new Size(gpFrequentEventsFilter.Size.Width, this._showAdvancedFrequentEventsFilterHeight + (bCollapse ? 0 : 312));
            btnAdvanceFrequentEventsFilter.Image = bCollapse ? _imageCloseHeight : _imageOpenHeight;
            splitContainer3.SplitterDistance = nDistance;
            splitContainer3.IsSplitterFixed = true;
        }

        private void btnExcludedEvents_Click(object sender, EventArgs e)
        {
            AdvanceExcludedEventsButtonClickHandler();
        }

        private void btnAdvanceFrequentEventsFilter_Click(object sender, EventArgs e)
        {
            AdvanceFrequentEventsButtonClickHandler();
        }

        /// <summary>
        /// Any change to the retention field, including the one made by Init, sets the dirty flag.
        /// </summary>
        private void numEventsRetention_ValueChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0",
            Justification = "Only for optimization")]
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; the child controls are disposed by
            // base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();

            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// All three split containers start with Panel2 collapsed, so every section opens collapsed
        /// until a toggle runs. The retention input allows values from 1 and starts at 60 until
        /// Init loads the stored value. pnlDoc scrolls once its height falls below 390.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucEventsSettings));
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.numEventsRetention = new DevComponents.Editors.IntegerInput();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.gpEventType = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnAdvancedEventType = new DevComponents.DotNetBar.ButtonX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.gpExcludedEvents = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.transparentTableLayoutPanel2 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnExcludedEvents = new DevComponents.DotNetBar.ButtonX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.gpFrequentEventsFilter = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.transparentTableLayoutPanel3 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnAdvanceFrequentEventsFilter = new DevComponents.DotNetBar.ButtonX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.pnlDoc = new DevComponents.DotNetBar.PanelEx();
            this.pnlTop = new DevComponents.DotNetBar.PanelEx();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.ucFrequestEventsFilter1 = new paConsole.UI.EventLog.ucFrequestEventsFilter();
            this.ucEventLogFilter1 = new paConsole.UI.Dialogs.ucEventLogFilter();
            this.ucEventLogFilterIn1 = new paConsole.UI.Dialogs.ucEventLogFilterIn();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.groupPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numEventsRetention)).BeginInit();
            this.gpEventType.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gpExcludedEvents.SuspendLayout();
            this.transparentTableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.gpFrequentEventsFilter.SuspendLayout();
            this.transparentTableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.pnlDoc.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.White;
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.numEventsRetention);
            this.groupPanel1.Controls.Add(this.labelX1);
            this.groupPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupPanel1.Location = new System.Drawing.Point(0, 322);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(819, 59);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.groupPanel1.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 0;
            this.groupPanel1.Text = "Performance";
            // 
            // numEventsRetention
            // 
            this.numEventsRetention.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numEventsRetention.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numEventsRetention.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.numEventsRetention.Location = new System.Drawing.Point(198, 12);
            this.numEventsRetention.MinValue = 1;
            this.numEventsRetention.Name = "numEventsRetention";
            this.numEventsRetention.ShowUpDown = true;
            this.numEventsRetention.Size = new System.Drawing.Size(111, 20);
            this.numEventsRetention.TabIndex = 3;
            this.numEventsRetention.Value = 60;
            this.numEventsRetention.ValueChanged += new System.EventHandler(this.numEventsRetention_ValueChanged);
            // 
            // labelX1
            // 
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(3, 9);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(204, 23);
            this.labelX1.TabIndex = 2;
            this.labelX1.Text = "Events Retention Period (minutes):";
            // 
            // gpEventType
            // 
            this.gpEventType.BackColor = System.Drawing.Color.White;
            this.gpEventType.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpEventType.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpEventType.Controls.Add(this.transparentTableLayoutPanel1);
            this.gpEventType.DisabledBackColor = System.Drawing.Color.Empty;
            this.gpEventType.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpEventType.Location = new System.Drawing.Point(0, 122);
            this.gpEventType.Name = "gpEventType";
            this.gpEventType.Size = new System.Drawing.Size(819, 85);
            this.gpEventType.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpEventType.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpEventType.Style.BackColorGradientAngle = 90;
            this.gpEventType.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpEventType.Style.BorderBottomWidth = 1;
            this.gpEventType.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpEventType.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpEventType.Style.BorderLeftWidth = 1;
            this.gpEventType.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpEventType.Style.BorderRightWidth = 1;
            this.gpEventType.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpEventType.Style.BorderTopWidth = 1;
            this.gpEventType.Style.CornerDiameter = 4;
            this.gpEventType.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpEventType.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpEventType.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpEventType.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpEventType.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpEventType.TabIndex = 2;
            this.gpEventType.Text = "Event Type";
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.transparentTableLayoutPanel1.ColumnCount = 2;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAdvancedEventType, 0, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX4, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 2;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(813, 64);
            this.transparentTableLayoutPanel1.TabIndex = 2;
            // 
            // btnAdvancedEventType
            // 
            this.btnAdvancedEventType.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvancedEventType.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdvancedEventType.FocusCuesEnabled = false;
            this.btnAdvancedEventType.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnAdvancedEventType.Location = new System.Drawing.Point(3, 39);
            this.btnAdvancedEventType.Name = "btnAdvancedEventType";
            this.btnAdvancedEventType.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnAdvancedEventType.Size = new System.Drawing.Size(19, 19);
            this.btnAdvancedEventType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAdvancedEventType.TabIndex = 2;
            this.btnAdvancedEventType.Click += new System.EventHandler(this.btnAdvancedEventType_Click);
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(29, 39);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(69, 19);
            this.labelX4.TabIndex = 3;
            this.labelX4.Text = "Edit";
            // 
            // splitContainer1
            // 
            this.transparentTableLayoutPanel1.SetColumnSpan(this.splitContainer1, 2);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.labelX3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ucEventLogFilter1);
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(807, 30);
            this.splitContainer1.SplitterDistance = 25;
            this.splitContainer1.TabIndex = 4;
            // 
            // labelX3
            // 
            this.labelX3.BackColor = System.Drawing.Color.White;
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX3.Location = new System.Drawing.Point(0, 0);
            this.labelX3.Name = "labelX3";
            this.labelX3.PaddingLeft = 15;
            this.labelX3.PaddingTop = 5;
            this.labelX3.Size = new System.Drawing.Size(807, 30);
            this.labelX3.TabIndex = 0;
            this.labelX3.Text = "Please select event types to be reported by remote machines.";
            this.labelX3.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX3.WordWrap = true;
            // 
            // gpExcludedEvents
            // 
            this.gpExcludedEvents.BackColor = System.Drawing.Color.White;
            this.gpExcludedEvents.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpExcludedEvents.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpExcludedEvents.Controls.Add(this.transparentTableLayoutPanel2);
            this.gpExcludedEvents.DisabledBackColor = System.Drawing.Color.Empty;
            this.gpExcludedEvents.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpExcludedEvents.Location = new System.Drawing.Point(0, 0);
            this.gpExcludedEvents.Name = "gpExcludedEvents";
            this.gpExcludedEvents.Size = new System.Drawing.Size(819, 122);
            this.gpExcludedEvents.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpExcludedEvents.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpExcludedEvents.Style.BackColorGradientAngle = 90;
            this.gpExcludedEvents.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpExcludedEvents.Style.BorderBottomWidth = 1;
            this.gpExcludedEvents.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpExcludedEvents.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpExcludedEvents.Style.BorderLeftWidth = 1;
            this.gpExcludedEvents.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpExcludedEvents.Style.BorderRightWidth = 1;
            this.gpExcludedEvents.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpExcludedEvents.Style.BorderTopWidth = 1;
            this.gpExcludedEvents.Style.CornerDiameter = 4;
            this.gpExcludedEvents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpExcludedEvents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpExcludedEvents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpExcludedEvents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpExcludedEvents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpExcludedEvents.TabIndex = 3;
            this.gpExcludedEvents.Text = "Excluded Events";
            // 
            // transparentTableLayoutPanel2
            // 
            this.transparentTableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.transparentTableLayoutPanel2.ColumnCount = 2;
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel2.Controls.Add(this.btnExcludedEvents, 0, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.labelX5, 1, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.splitContainer2, 0, 0);
            this.transparentTableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel2.Name = "transparentTableLayoutPanel2";
            this.transparentTableLayoutPanel2.RowCount = 2;
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.transparentTableLayoutPanel2.Size = new System.Drawing.Size(813, 101);
            this.transparentTableLayoutPanel2.TabIndex = 2;
            // 
            // btnExcludedEvents
            // 
            this.btnExcludedEvents.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExcludedEvents.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExcludedEvents.FocusCuesEnabled = false;
            this.btnExcludedEvents.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnExcludedEvents.Location = new System.Drawing.Point(3, 76);
            this.btnExcludedEvents.Name = "btnExcludedEvents";
            this.btnExcludedEvents.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnExcludedEvents.Size = new System.Drawing.Size(19, 19);
            this.btnExcludedEvents.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExcludedEvents.TabIndex = 2;
            this.btnExcludedEvents.Click += new System.EventHandler(this.btnExcludedEvents_Click);
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Location = new System.Drawing.Point(29, 76);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(69, 19);
            this.labelX5.TabIndex = 3;
            this.labelX5.Text = "Edit";
            // 
            // splitContainer2
            // 
            this.transparentTableLayoutPanel2.SetColumnSpan(this.splitContainer2, 2);
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 3);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.labelX6);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.ucEventLogFilterIn1);
            this.splitContainer2.Panel2Collapsed = true;
            this.splitContainer2.Size = new System.Drawing.Size(807, 67);
            this.splitContainer2.SplitterDistance = 34;
            this.splitContainer2.TabIndex = 4;
            // 
            // labelX6
            // 
            this.labelX6.AutoSize = true;
            this.labelX6.BackColor = System.Drawing.Color.White;
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX6.Location = new System.Drawing.Point(0, 0);
            this.labelX6.Name = "labelX6";
            this.labelX6.PaddingLeft = 15;
            this.labelX6.PaddingTop = 5;
            this.labelX6.Size = new System.Drawing.Size(807, 52);
            this.labelX6.TabIndex = 0;
            this.labelX6.Text = resources.GetString("labelX6.Text");
            this.labelX6.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX6.WordWrap = true;
            // 
            // gpFrequentEventsFilter
            // 
            this.gpFrequentEventsFilter.BackColor = System.Drawing.Color.White;
            this.gpFrequentEventsFilter.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpFrequentEventsFilter.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpFrequentEventsFilter.Controls.Add(this.transparentTableLayoutPanel3);
            this.gpFrequentEventsFilter.DisabledBackColor = System.Drawing.Color.Empty;
            this.gpFrequentEventsFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpFrequentEventsFilter.Location = new System.Drawing.Point(0, 207);
            this.gpFrequentEventsFilter.Name = "gpFrequentEventsFilter";
            this.gpFrequentEventsFilter.Size = new System.Drawing.Size(819, 115);
            this.gpFrequentEventsFilter.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpFrequentEventsFilter.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gpFrequentEventsFilter.Style.BackColorGradientAngle = 90;
            this.gpFrequentEventsFilter.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpFrequentEventsFilter.Style.BorderBottomWidth = 1;
            this.gpFrequentEventsFilter.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpFrequentEventsFilter.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpFrequentEventsFilter.Style.BorderLeftWidth = 1;
            this.gpFrequentEventsFilter.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpFrequentEventsFilter.Style.BorderRightWidth = 1;
            this.gpFrequentEventsFilter.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpFrequentEventsFilter.Style.BorderTopWidth = 1;
            this.gpFrequentEventsFilter.Style.CornerDiameter = 4;
            this.gpFrequentEventsFilter.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpFrequentEventsFilter.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpFrequentEventsFilter.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpFrequentEventsFilter.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpFrequentEventsFilter.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpFrequentEventsFilter.TabIndex = 4;
            this.gpFrequentEventsFilter.Text = "Frequent Events Filter";
            // 
            // transparentTableLayoutPanel3
            // 
            this.transparentTableLayoutPanel3.BackColor = System.Drawing.Color.Transparent;
            this.transparentTableLayoutPanel3.ColumnCount = 2;
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel3.Controls.Add(this.btnAdvanceFrequentEventsFilter, 0, 1);
            this.transparentTableLayoutPanel3.Controls.Add(this.labelX2, 1, 1);
            this.transparentTableLayoutPanel3.Controls.Add(this.splitContainer3, 0, 0);
            this.transparentTableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel3.Name = "transparentTableLayoutPanel3";
            this.transparentTableLayoutPanel3.RowCount = 2;
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.transparentTableLayoutPanel3.Size = new System.Drawing.Size(813, 94);
            this.transparentTableLayoutPanel3.TabIndex = 2;
            // 
            // btnAdvanceFrequentEventsFilter
            // 
            this.btnAdvanceFrequentEventsFilter.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvanceFrequentEventsFilter.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdvanceFrequentEventsFilter.FocusCuesEnabled = false;
            this.btnAdvanceFrequentEventsFilter.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnAdvanceFrequentEventsFilter.Location = new System.Drawing.Point(3, 69);
            this.btnAdvanceFrequentEventsFilter.Name = "btnAdvanceFrequentEventsFilter";
            this.btnAdvanceFrequentEventsFilter.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnAdvanceFrequentEventsFilter.Size = new System.Drawing.Size(19, 19);
            this.btnAdvanceFrequentEventsFilter.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAdvanceFrequentEventsFilter.TabIndex = 2;
            this.btnAdvanceFrequentEventsFilter.Click += new System.EventHandler(this.btnAdvanceFrequentEventsFilter_Click);
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(29, 69);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(69, 19);
            this.labelX2.TabIndex = 3;
            this.labelX2.Text = "Edit";
            // 
            // splitContainer3
            // 
            this.transparentTableLayoutPanel3.SetColumnSpan(this.splitContainer3, 2);
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(3, 3);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.labelX7);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.ucFrequestEventsFilter1);
            this.splitContainer3.Panel2Collapsed = true;
            this.splitContainer3.Size = new System.Drawing.Size(807, 60);
            this.splitContainer3.SplitterDistance = 35;
            this.splitContainer3.TabIndex = 4;
            // 
            // labelX7
            // 
            this.labelX7.BackColor = System.Drawing.Color.White;
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX7.Location = new System.Drawing.Point(0, 0);
            this.labelX7.Name = "labelX7";
            this.labelX7.PaddingLeft = 15;
            this.labelX7.PaddingTop = 5;
            this.labelX7.Size = new System.Drawing.Size(807, 60);
            this.labelX7.TabIndex = 0;
            this.labelX7.Text = resources.GetString("labelX7.Text");
            this.labelX7.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX7.WordWrap = true;
            // 
            // pnlDoc
            // 
            this.pnlDoc.AutoScroll = true;
            this.pnlDoc.AutoScrollMinSize = new System.Drawing.Size(0, 390);
            this.pnlDoc.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlDoc.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlDoc.Controls.Add(this.groupPanel1);
            this.pnlDoc.Controls.Add(this.gpFrequentEventsFilter);
            this.pnlDoc.Controls.Add(this.gpEventType);
            this.pnlDoc.Controls.Add(this.gpExcludedEvents);
            this.pnlDoc.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlDoc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDoc.Location = new System.Drawing.Point(0, 91);
            this.pnlDoc.Name = "pnlDoc";
            this.pnlDoc.Size = new System.Drawing.Size(819, 393);
            this.pnlDoc.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDoc.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnlDoc.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlDoc.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlDoc.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlDoc.Style.GradientAngle = 90;
            this.pnlDoc.TabIndex = 5;
            // 
            // pnlTop
            // 
            this.pnlTop.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(819, 91);
            this.pnlTop.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlTop.Style.BackColor1.Color = System.Drawing.Color.FromArgb(51, 71, 91);
            this.pnlTop.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlTop.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlTop.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlTop.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlTop.Style.GradientAngle = 90;
            this.pnlTop.TabIndex = 6;
            // 
            // ucFrequestEventsFilter1
            // 
            this.ucFrequestEventsFilter1.BackColor = System.Drawing.Color.White;
            this.ucFrequestEventsFilter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucFrequestEventsFilter1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucFrequestEventsFilter1.Location = new System.Drawing.Point(0, 0);
            this.ucFrequestEventsFilter1.Name = "ucFrequestEventsFilter1";
            this.ucFrequestEventsFilter1.Size = new System.Drawing.Size(150, 46);
            this.ucFrequestEventsFilter1.TabIndex = 0;
            this.ucFrequestEventsFilter1.FilterEntryAdded += new System.EventHandler<paConsole.UI.EventLog.EventLogFilterEventArgs>(this.ucFrequestEventsFilter1_FilterEntryAdded);
            // 
            // ucEventLogFilter1
            // 
            this.ucEventLogFilter1.BackColor = System.Drawing.Color.White;
            this.ucEventLogFilter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucEventLogFilter1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucEventLogFilter1.Location = new System.Drawing.Point(0, 0);
            this.ucEventLogFilter1.Name = "ucEventLogFilter1";
            this.ucEventLogFilter1.Size = new System.Drawing.Size(150, 46);
            this.ucEventLogFilter1.TabIndex = 0;
            // 
            // ucEventLogFilterIn1
            // 
            this.ucEventLogFilterIn1.BackColor = System.Drawing.Color.White;
            this.ucEventLogFilterIn1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucEventLogFilterIn1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucEventLogFilterIn1.Location = new System.Drawing.Point(0, 0);
            this.ucEventLogFilterIn1.Name = "ucEventLogFilterIn1";
            this.ucEventLogFilterIn1.Size = new System.Drawing.Size(150, 46);
            this.ucEventLogFilterIn1.TabIndex = 0;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Configure event retention, filtering and exclusion rules for the Events pane.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucLabelHeader1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucLabelHeader1.Header = "Events Pane Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(819, 91);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // ucEventsSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlDoc);
            this.Controls.Add(this.pnlTop);
            this.MinimumSize = new System.Drawing.Size(819, 417);
            this.Name = "ucEventsSettings";
            this.Size = new System.Drawing.Size(819, 484);
            this.groupPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numEventsRetention)).EndInit();
            this.gpEventType.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gpExcludedEvents.ResumeLayout(false);
            this.transparentTableLayoutPanel2.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.gpFrequentEventsFilter.ResumeLayout(false);
            this.transparentTableLayoutPanel3.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.pnlDoc.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
