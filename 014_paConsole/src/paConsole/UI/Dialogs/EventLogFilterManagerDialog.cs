/*
 * A modal dialog that edits event log filtering on three tabs: excluded-event rules, event types
 * to send, and frequent-event filtering. Init must run before the dialog is shown so the manager,
 * settings component and the three controls are loaded. On OK, only controls reporting IsDirty are
 * saved: excluded rules and frequent-event options go into the private configuration's
 * EventLogFilter, while event-type choices are sent to the agent as a new settings model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Common;
using CalnoRix.Controls.Transparent;

namespace paConsole.UI.Dialogs;

public class EventLogFilterManagerDialog : MetroForm
{
    private ZalriVioUIManager m_oManager;
    private IAgentEventLogSettingsComponent _manager;

    private System.ComponentModel.IContainer components;
    private PanelEx panelEx1;
    private SuperTabControl superTabControl1;
    private SuperTabControlPanel superTabControlPanel1;
    private SuperTabItem excludedRulesTab;
    private ucEventLogFilterIn ucEventLogFilterIn1;
    private TransparentTableLayoutPanel transparentTableLayoutPanel1;
    private ButtonX btnOk;
    private ButtonX btnCancel;
    private SuperTabControlPanel superTabControlPanel2;
    private SuperTabItem EventLevelTab;
    private SuperTabControlPanel superTabControlPanel3;
    private SuperTabItem FrequentEventsFilterTab;
    private EventLog.ucFrequestEventsFilter ucFrequestEventsFilter1;
    private ucEventLogFilter ucEventLogFilter1;

    /// <summary>
    /// Looked up through m_oManager on every access, so it fails until Init has set the manager.
    /// </summary>
    private EventLogFilter EventLogFilter => m_oManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter;

    public EventLogFilterManagerDialog()
    {
        InitializeComponent();
    }

    public void Init(ZalriVioUIManager oManager)
    {
        m_oManager = oManager;
        _manager = ServiceDirector.GetService<IAgentEventLogSettingsComponent>();
        // Only the exclusion control is seeded with the current rules; the other controls receive
        // null.
        ucEventLogFilterIn1.Init(m_oManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.GetFilterInRules(), null);
        ucEventLogFilter1.Init(null);
        ucFrequestEventsFilter1.Init(m_oManager, null);
    }

    /// <summary>
    /// Selects the frequent-events tab first, so the dialog opens on it.
    /// </summary>
    public DialogResult ShowFrequestEventFilter()
    {
        superTabControl1.SelectedTab = FrequentEventsFilterTab;
        return ShowDialog();
    }

    /// <summary>
    /// Any exception is only traced, and the dialog still closes. Earlier saves stay in place, so a
    /// failed agent apply keeps the new exclusion rules but skips the frequent-event settings.
    /// Close runs only after the await finishes.
    /// </summary>
    private async void btnOk_Click(object sender, EventArgs e)
    {
        try
        {
            if (ucEventLogFilterIn1.IsDirty)
            {
                m_oManager.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.FilterIn = ucEventLogFilterIn1.GetFilterList();  // replace the private config list with the new one
            }
            
            if (ucEventLogFilter1.IsDirty)
            {
                // With no settings component, the custom, inclusion and collection values are
                // passed as null.
                var tSettings = _manager?.Object;
                // Only the three checkbox levels come from the UI. The fourth and fifth arguments
                // are fixed, the timestamp is the current UTC time, and the remaining values are
                // copied from the current settings.
                var newEventLogSettingsModel = new AgentEventLogSettingsModel(ucEventLogFilter1.bSendWarningEvents,
                                                                              ucEventLogFilter1.bSendErrorEvents,
                                                                              ucEventLogFilter1.bSendAuditFailureEvents,
                                                                              true,
                                                                              false,
                                                                              DateTime.UtcNow, 
                                                                              tSettings?.CustomEventLogs,
                                                                              tSettings?.InclusionEventLogs,
                                                                              tSettings?.CollectionSettings);

                await m_oManager.Engine.GetProvider<IAgentConnectionProvider>().ApplyNewAgentConfiguration(newEventLogSettingsModel);
            }


            if (ucFrequestEventsFilter1.IsDirty)
            {
                // Writes to the same EventLogFilter object that the exclusion list was stored in
                // above.
                EventLogFilter.SmartEventFiltering = ucFrequestEventsFilter1.UseSmartFilteringIsCheck;
                EventLogFilter.DisableShowNotificationFilter = ucFrequestEventsFilter1.DisableShowNotificationFilterCheck;
                EventLogFilter.SmartEventFilteringQueta = ucFrequestEventsFilter1.SmartFilterQuataValue;
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("Error occurred during Ok button clicked at event log filter dialog. " + ex.Message);
        }
        Close();
    }

    /// <summary>
    /// Because this is the form's CancelButton, Esc also closes the dialog without saving.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void ucFrequestEventsFilter1_FilterEntryAdded(object sender, EventLog.EventLogFilterEventArgs e)
    {
        // Rules created on the frequent-events tab are added to the exclusion tab's list and saved
        // with it on OK.
        ucEventLogFilterIn1.AddToList(e.FilterRule);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventLogFilterManagerDialog));
        panelEx1 = new PanelEx();
        superTabControl1 = new SuperTabControl();
        superTabControlPanel2 = new SuperTabControlPanel();
        ucEventLogFilter1 = new ucEventLogFilter();
        EventLevelTab = new SuperTabItem();
        superTabControlPanel1 = new SuperTabControlPanel();
        ucEventLogFilterIn1 = new ucEventLogFilterIn();
        excludedRulesTab = new SuperTabItem();
        superTabControlPanel3 = new SuperTabControlPanel();
        ucFrequestEventsFilter1 = new EventLog.ucFrequestEventsFilter();
        FrequentEventsFilterTab = new SuperTabItem();
        transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(components);
        btnOk = new ButtonX();
        btnCancel = new ButtonX();
        panelEx1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)superTabControl1).BeginInit();
        superTabControl1.SuspendLayout();
        superTabControlPanel2.SuspendLayout();
        superTabControlPanel1.SuspendLayout();
        superTabControlPanel3.SuspendLayout();
        transparentTableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // panelEx1
        // 
        panelEx1.CanvasColor = SystemColors.Control;
        panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
        panelEx1.Controls.Add(superTabControl1);
        panelEx1.Controls.Add(transparentTableLayoutPanel1);
        panelEx1.DisabledBackColor = Color.Empty;
        panelEx1.Dock = DockStyle.Fill;
        panelEx1.Location = new Point(0, 0);
        panelEx1.Name = "panelEx1";
        panelEx1.Size = new Size(818, 434);
        panelEx1.Style.Alignment = StringAlignment.Center;
        panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
        panelEx1.Style.Border = eBorderType.SingleLine;
        panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
        panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
        panelEx1.Style.GradientAngle = 90;
        panelEx1.TabIndex = 0;
        // 
        // superTabControl1
        // 
        superTabControl1.BackColor = Color.FromArgb(233, 239, 243);
        superTabControl1.ControlBox.CloseBox.Name = "";
        superTabControl1.ControlBox.MenuBox.Name = "";
        superTabControl1.ControlBox.Name = "";
        superTabControl1.ControlBox.SubItems.AddRange(new BaseItem[] { superTabControl1.ControlBox.MenuBox, superTabControl1.ControlBox.CloseBox });
        superTabControl1.ControlBox.Visible = false;
        superTabControl1.Controls.Add(superTabControlPanel2);
        superTabControl1.Controls.Add(superTabControlPanel1);
        superTabControl1.Controls.Add(superTabControlPanel3);
        superTabControl1.Dock = DockStyle.Fill;
        superTabControl1.FixedTabSize = new Size(150, 54);
        superTabControl1.ForeColor = Color.Black;
        superTabControl1.Location = new Point(0, 0);
        superTabControl1.Name = "superTabControl1";
        superTabControl1.ReorderTabsEnabled = false;
        superTabControl1.SelectedTabFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
        superTabControl1.SelectedTabIndex = 0;
        superTabControl1.Size = new Size(818, 405);
        superTabControl1.TabAlignment = eTabStripAlignment.Left;
        superTabControl1.TabFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        superTabControl1.TabIndex = 0;
        superTabControl1.Tabs.AddRange(new BaseItem[] { EventLevelTab, excludedRulesTab, FrequentEventsFilterTab });
        superTabControl1.TabStyle = eSuperTabStyle.Office2010BackstageBlue;
        superTabControl1.Text = "superTabControl1";
        // 
        // superTabControlPanel2
        // 
        superTabControlPanel2.Controls.Add(ucEventLogFilter1);
        superTabControlPanel2.Dock = DockStyle.Fill;
        superTabControlPanel2.Location = new Point(152, 0);
        superTabControlPanel2.Name = "superTabControlPanel2";
        superTabControlPanel2.Size = new Size(666, 405);
        superTabControlPanel2.TabIndex = 0;
        superTabControlPanel2.TabItem = EventLevelTab;
        // 
        // ucEventLogFilter1
        // 
        ucEventLogFilter1.Dock = DockStyle.Fill;
        ucEventLogFilter1.Location = new Point(0, 0);
        ucEventLogFilter1.Name = "ucEventLogFilter1";
        ucEventLogFilter1.Size = new Size(666, 405);
        ucEventLogFilter1.TabIndex = 0;
        // 
        // EventLevelTab
        // 
        EventLevelTab.AttachedControl = superTabControlPanel2;
        EventLevelTab.GlobalItem = false;
        EventLevelTab.Name = "EventLevelTab";
        EventLevelTab.Text = "Event Type";
        // 
        // superTabControlPanel1
        // 
        superTabControlPanel1.Controls.Add(ucEventLogFilterIn1);
        superTabControlPanel1.Dock = DockStyle.Fill;
        superTabControlPanel1.Location = new Point(152, 0);
        superTabControlPanel1.Name = "superTabControlPanel1";
        superTabControlPanel1.Size = new Size(666, 405);
        superTabControlPanel1.TabIndex = 1;
        superTabControlPanel1.TabItem = excludedRulesTab;
        // 
        // ucEventLogFilterIn1
        // 
        ucEventLogFilterIn1.BackColor = Color.White;
        ucEventLogFilterIn1.Dock = DockStyle.Fill;
        ucEventLogFilterIn1.Location = new Point(0, 0);
        ucEventLogFilterIn1.Name = "ucEventLogFilterIn1";
        ucEventLogFilterIn1.Size = new Size(666, 405);
        ucEventLogFilterIn1.TabIndex = 0;
        // 
        // excludedRulesTab
        // 
        excludedRulesTab.AttachedControl = superTabControlPanel1;
        excludedRulesTab.GlobalItem = false;
        excludedRulesTab.Name = "excludedRulesTab";
        excludedRulesTab.Text = "Excluded Events";
        // 
        // superTabControlPanel3
        // 
        superTabControlPanel3.Controls.Add(ucFrequestEventsFilter1);
        superTabControlPanel3.Dock = DockStyle.Fill;
        superTabControlPanel3.Location = new Point(152, 0);
        superTabControlPanel3.Name = "superTabControlPanel3";
        superTabControlPanel3.Size = new Size(666, 405);
        superTabControlPanel3.TabIndex = 0;
        superTabControlPanel3.TabItem = FrequentEventsFilterTab;
        // 
        // ucFrequestEventsFilter1
        // 
        ucFrequestEventsFilter1.Dock = DockStyle.Fill;
        ucFrequestEventsFilter1.Location = new Point(0, 0);
        ucFrequestEventsFilter1.Name = "ucFrequestEventsFilter1";
        ucFrequestEventsFilter1.Size = new Size(666, 405);
        ucFrequestEventsFilter1.TabIndex = 0;
        ucFrequestEventsFilter1.FilterEntryAdded += new EventHandler<EventLog.EventLogFilterEventArgs>(ucFrequestEventsFilter1_FilterEntryAdded);
        // 
        // FrequentEventsFilterTab
        // 
        FrequentEventsFilterTab.AttachedControl = superTabControlPanel3;
        FrequentEventsFilterTab.CloseButtonVisible = false;
        FrequentEventsFilterTab.GlobalItem = false;
        FrequentEventsFilterTab.Name = "FrequentEventsFilterTab";
        FrequentEventsFilterTab.Text = "Frequent Events Filter";
        // 
        // transparentTableLayoutPanel1
        // 
        transparentTableLayoutPanel1.ColumnCount = 4;
        transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 83f));
        transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
        transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 21f));
        transparentTableLayoutPanel1.Controls.Add(btnOk, 1, 0);
        transparentTableLayoutPanel1.Controls.Add(btnCancel, 2, 0);
        transparentTableLayoutPanel1.Dock = DockStyle.Bottom;
        transparentTableLayoutPanel1.Location = new Point(0, 405);
        transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
        transparentTableLayoutPanel1.RowCount = 1;
        transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        transparentTableLayoutPanel1.Size = new Size(818, 29);
        transparentTableLayoutPanel1.TabIndex = 1;
        // 
        // btnOk
        // 
        btnOk.AccessibleRole = AccessibleRole.PushButton;
        btnOk.ColorTable = eButtonColor.OrangeWithBackground;
        btnOk.Location = new Point(637, 3);
        btnOk.Name = "btnOk";
        btnOk.Size = new Size(74, 23);
        btnOk.Style = eDotNetBarStyle.StyleManagerControlled;
        btnOk.TabIndex = 0;
        btnOk.Text = "&OK";
        btnOk.Click += new EventHandler(btnOk_Click);
        // 
        // btnCancel
        // 
        btnCancel.AccessibleRole = AccessibleRole.PushButton;
        btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new Point(720, 3);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(74, 23);
        btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
        btnCancel.TabIndex = 1;
        btnCancel.Text = "&Cancel";
        btnCancel.Click += new EventHandler(btnCancel_Click);
        // 
        // EventLogFilterManagerDialog
        // 
        AcceptButton = btnOk;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnCancel;
        ClientSize = new Size(818, 434);
        Controls.Add(panelEx1);
        DoubleBuffered = true;
        FormBorderStyle = FormBorderStyle.Fixed3D;
        Icon = (Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        Name = "EventLogFilterManagerDialog";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Event Log Filter";
        panelEx1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)superTabControl1).EndInit();
        superTabControl1.ResumeLayout(false);
        superTabControlPanel2.ResumeLayout(false);
        superTabControlPanel1.ResumeLayout(false);
        superTabControlPanel3.ResumeLayout(false);
        transparentTableLayoutPanel1.ResumeLayout(false);
        ResumeLayout(false);
    }
}
