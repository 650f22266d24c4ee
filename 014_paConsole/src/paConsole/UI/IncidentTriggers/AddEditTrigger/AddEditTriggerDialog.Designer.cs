namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    partial class AddEditTriggerDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevComponents.DotNetBar.Rendering.SuperTabColorTable superTabColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates1 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates2 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates3 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable4 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable4 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates4 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable4 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable5 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable5 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates5 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable5 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable6 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable6 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates6 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable6 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable7 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable7 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates7 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable7 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable8 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable8 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates8 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable8 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable9 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEditTriggerDialog));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucSelectTriggerType1 = new ucSelectTriggerType();
            this.tabSelectType = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel11 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucScheduledFilterSettings1 = new paConsole.UI.IncidentTriggers.AddEditTrigger.ScheduleTriggerControls.ucScheduledFilterSettings();
            this.tabScheduledFilter = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucScheduleTrigger1 = new paConsole.UI.IncidentTriggers.ScheduledTriggersUI.ucScheduleTrigger();
            this.tabCustomSchedule = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel10 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucAdvancedTrigger = new ucStressLevelTrigger();
            this.tabAdvancedCostumStress = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucFilterSettings1 = new ucFilterSettings();
            this.tabFilter = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucScheduleAndRate1 = new ucScheduleAndRate();
            this.tabScheduleAndRate = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucTriggerSummary1 = new ucTriggerSummary();
            this.tabSummary = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel8 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucComputerDown1 = new ucComputerDown();
            this.tabComputerDown = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel9 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucSessionStateChanged1 = new ucSessionStateChanged();
            this.tabSessionStateChanged = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucStressLevelTrigger1 = new ucStressLevelTrigger();
            this.tabCostumStress = new DevComponents.DotNetBar.SuperTabItem();
            this.ucFollowupActionManagment1 = new paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions.ucFollowupActionManagment();
            this.tabFollowupActions = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.pnlDescription = new DevComponents.DotNetBar.PanelEx();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.btnNextFinish = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.pnlAdd = new DevComponents.DotNetBar.PanelEx();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.pnlEdit = new DevComponents.DotNetBar.PanelEx();
            this.ucLabelHeader2 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel10.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel7.SuspendLayout();
            this.superTabControlPanel6.SuspendLayout();
            this.superTabControlPanel8.SuspendLayout();
            this.superTabControlPanel9.SuspendLayout();
            this.superTabControlPanel11.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.pnlDescription.SuspendLayout();
            this.pnlAdd.SuspendLayout();
            this.pnlEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.superTabControl1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 193);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(402, 231);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Controls.Add(this.superTabControlPanel3);
            this.superTabControl1.Controls.Add(this.superTabControlPanel10);
            this.superTabControl1.Controls.Add(this.superTabControlPanel4);
            this.superTabControl1.Controls.Add(this.superTabControlPanel7);
            this.superTabControl1.Controls.Add(this.superTabControlPanel6);
            this.superTabControl1.Controls.Add(this.superTabControlPanel8);
            this.superTabControl1.Controls.Add(this.superTabControlPanel9);
            this.superTabControl1.Controls.Add(this.superTabControlPanel11);
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Controls.Add(this.ucFollowupActionManagment1);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point(0, 0);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = false;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(402, 231);
            this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 0;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabSelectType,
            this.tabCostumStress,
            this.tabAdvancedCostumStress,
            this.tabCustomSchedule,
            this.tabFilter,
            this.tabScheduleAndRate,
            this.tabFollowupActions,
            this.tabSummary,
            this.tabComputerDown,
            this.tabSessionStateChanged,
            this.tabScheduledFilter});
            superTabLinearGradientColorTable1.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabColorTable1.Background = superTabLinearGradientColorTable1;
            this.superTabControl1.TabStripColor = superTabColorTable1;
            this.superTabControl1.TabsVisible = false;
            this.superTabControl1.Text = "superTabControl1";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.ucSelectTriggerType1);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.tabSelectType;
            // 
            // ucSelectTriggerType1
            // 
            this.ucSelectTriggerType1.BackColor = System.Drawing.Color.White;
            this.ucSelectTriggerType1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucSelectTriggerType1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucSelectTriggerType1.ForeColor = System.Drawing.Color.Black;
            this.ucSelectTriggerType1.Location = new System.Drawing.Point(0, 0);
            this.ucSelectTriggerType1.MinimumSize = new System.Drawing.Size(330, 208);
            this.ucSelectTriggerType1.Name = "ucSelectTriggerType1";
            this.ucSelectTriggerType1.Size = new System.Drawing.Size(402, 208);
            this.ucSelectTriggerType1.TabIndex = 0;
            // 
            // tabSelectType
            // 
            this.tabSelectType.AttachedControl = this.superTabControlPanel1;
            this.tabSelectType.GlobalItem = false;
            this.tabSelectType.Name = "SelectType";
            superTabLinearGradientColorTable2.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable1.Background = superTabLinearGradientColorTable2;
            superTabColorStates1.Normal = superTabItemStateColorTable1;
            superTabItemColorTable1.Default = superTabColorStates1;
            this.tabSelectType.TabColor = superTabItemColorTable1;
            this.tabSelectType.Text = "SelectType";
            // 
            // superTabControlPanel11
            // 
            this.superTabControlPanel11.Controls.Add(this.ucScheduledFilterSettings1);
            this.superTabControlPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel11.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel11.Name = "superTabControlPanel11";
            this.superTabControlPanel11.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel11.TabIndex = 3;
            this.superTabControlPanel11.TabItem = this.tabScheduledFilter;
            // 
            // ucScheduledFilterSettings1
            // 
            this.ucScheduledFilterSettings1.BackColor = System.Drawing.Color.White;
            this.ucScheduledFilterSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucScheduledFilterSettings1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucScheduledFilterSettings1.ForeColor = System.Drawing.Color.Black;
            this.ucScheduledFilterSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucScheduledFilterSettings1.Name = "ucScheduledFilterSettings1";
            this.ucScheduledFilterSettings1.Size = new System.Drawing.Size(402, 206);
            this.ucScheduledFilterSettings1.TabIndex = 0;
            // 
            // tabScheduledFilter
            // 
            this.tabScheduledFilter.AttachedControl = this.superTabControlPanel11;
            this.tabScheduledFilter.GlobalItem = false;
            this.tabScheduledFilter.Name = "ScheduledFilter";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.ucScheduleTrigger1);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.tabCustomSchedule;
            // 
            // ucScheduleTrigger1
            // 
            this.ucScheduleTrigger1.BackColor = System.Drawing.Color.White;
            this.ucScheduleTrigger1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucScheduleTrigger1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucScheduleTrigger1.ForeColor = System.Drawing.Color.Black;
            this.ucScheduleTrigger1.Location = new System.Drawing.Point(0, 0);
            this.ucScheduleTrigger1.Name = "ucScheduleTrigger1";
            this.ucScheduleTrigger1.Size = new System.Drawing.Size(402, 206);
            this.ucScheduleTrigger1.TabIndex = 0;
            // 
            // tabCustomSchedule
            // 
            this.tabCustomSchedule.AttachedControl = this.superTabControlPanel3;
            this.tabCustomSchedule.GlobalItem = false;
            this.tabCustomSchedule.Name = "CustomSchedule";
            superTabLinearGradientColorTable3.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable2.Background = superTabLinearGradientColorTable3;
            superTabColorStates2.Normal = superTabItemStateColorTable2;
            superTabItemColorTable2.Default = superTabColorStates2;
            this.tabCustomSchedule.TabColor = superTabItemColorTable2;
            this.tabCustomSchedule.Text = "CustomSchedule";
            // 
            // superTabControlPanel10
            // 
            this.superTabControlPanel10.Controls.Add(this.ucAdvancedTrigger);
            this.superTabControlPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel10.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel10.Name = "superTabControlPanel10";
            this.superTabControlPanel10.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel10.TabIndex = 0;
            this.superTabControlPanel10.TabItem = this.tabAdvancedCostumStress;
            // 
            // ucAdvancedTrigger
            // 
            this.ucAdvancedTrigger.BackColor = System.Drawing.Color.White;
            this.ucAdvancedTrigger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAdvancedTrigger.ForeColor = System.Drawing.Color.Black;
            this.ucAdvancedTrigger.Location = new System.Drawing.Point(0, 0);
            this.ucAdvancedTrigger.Name = "ucAdvancedTrigger";
            this.ucAdvancedTrigger.Size = new System.Drawing.Size(402, 206);
            this.ucAdvancedTrigger.TabIndex = 0;
            // 
            // tabAdvancedCostumStress
            // 
            this.tabAdvancedCostumStress.AttachedControl = this.superTabControlPanel10;
            this.tabAdvancedCostumStress.GlobalItem = false;
            this.tabAdvancedCostumStress.Name = "AdvancedCostumStress";
            this.tabAdvancedCostumStress.TabColor = superTabItemColorTable2;
            this.tabAdvancedCostumStress.Text = "AdvancedCostumStress";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.ucFilterSettings1);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.tabFilter;
            // 
            // ucFilterSettings1
            // 
            this.ucFilterSettings1.BackColor = System.Drawing.Color.White;
            this.ucFilterSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucFilterSettings1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucFilterSettings1.ForeColor = System.Drawing.Color.Black;
            this.ucFilterSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucFilterSettings1.Name = "ucFilterSettings1";
            this.ucFilterSettings1.Size = new System.Drawing.Size(402, 206);
            this.ucFilterSettings1.TabIndex = 0;
            // 
            // tabFilter
            // 
            this.tabFilter.AttachedControl = this.superTabControlPanel4;
            this.tabFilter.GlobalItem = false;
            this.tabFilter.Name = "Filter";
            superTabLinearGradientColorTable4.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable3.Background = superTabLinearGradientColorTable4;
            superTabColorStates3.Normal = superTabItemStateColorTable3;
            superTabItemColorTable3.Default = superTabColorStates3;
            this.tabFilter.TabColor = superTabItemColorTable3;
            this.tabFilter.Text = "Filter";
            // 
            // superTabControlPanel7
            // 
            this.superTabControlPanel7.Controls.Add(this.ucScheduleAndRate1);
            this.superTabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel7.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            this.superTabControlPanel7.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel7.TabIndex = 0;
            this.superTabControlPanel7.TabItem = this.tabScheduleAndRate;
            // 
            // ucScheduleAndRate1
            // 
            this.ucScheduleAndRate1.BackColor = System.Drawing.Color.White;
            this.ucScheduleAndRate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucScheduleAndRate1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucScheduleAndRate1.ForeColor = System.Drawing.Color.Black;
            this.ucScheduleAndRate1.Location = new System.Drawing.Point(0, 0);
            this.ucScheduleAndRate1.Name = "ucScheduleAndRate1";
            this.ucScheduleAndRate1.Size = new System.Drawing.Size(402, 206);
            this.ucScheduleAndRate1.TabIndex = 0;
            // 
            // tabScheduleAndRate
            // 
            this.tabScheduleAndRate.AttachedControl = this.superTabControlPanel7;
            this.tabScheduleAndRate.GlobalItem = false;
            this.tabScheduleAndRate.Name = "ScheduleAndRate";
            superTabLinearGradientColorTable5.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable4.Background = superTabLinearGradientColorTable5;
            superTabColorStates4.Normal = superTabItemStateColorTable4;
            superTabItemColorTable4.Default = superTabColorStates4;
            this.tabScheduleAndRate.TabColor = superTabItemColorTable4;
            this.tabScheduleAndRate.Text = "ScheduleAndRate";
            // 
            // superTabControlPanel6
            // 
            this.superTabControlPanel6.Controls.Add(this.ucTriggerSummary1);
            this.superTabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel6.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel6.Name = "superTabControlPanel6";
            this.superTabControlPanel6.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel6.TabIndex = 0;
            this.superTabControlPanel6.TabItem = this.tabSummary;
            // 
            // ucTriggerSummary1
            // 
            this.ucTriggerSummary1.BackColor = System.Drawing.Color.White;
            this.ucTriggerSummary1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucTriggerSummary1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucTriggerSummary1.ForeColor = System.Drawing.Color.Black;
            this.ucTriggerSummary1.Location = new System.Drawing.Point(0, 0);
            this.ucTriggerSummary1.Name = "ucTriggerSummary1";
            this.ucTriggerSummary1.Size = new System.Drawing.Size(402, 206);
            this.ucTriggerSummary1.TabIndex = 0;
            this.ucTriggerSummary1.TriggerName = "";
            // 
            // tabSummary
            // 
            this.tabSummary.AttachedControl = this.superTabControlPanel6;
            this.tabSummary.GlobalItem = false;
            this.tabSummary.Name = "Summary";
            superTabLinearGradientColorTable6.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable5.Background = superTabLinearGradientColorTable6;
            superTabColorStates5.Normal = superTabItemStateColorTable5;
            superTabItemColorTable5.Default = superTabColorStates5;
            this.tabSummary.TabColor = superTabItemColorTable5;
            this.tabSummary.Text = "Summary";
            // 
            // superTabControlPanel8
            // 
            this.superTabControlPanel8.Controls.Add(this.ucComputerDown1);
            this.superTabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel8.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel8.Name = "superTabControlPanel8";
            this.superTabControlPanel8.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel8.TabIndex = 0;
            this.superTabControlPanel8.TabItem = this.tabComputerDown;
            // 
            // ucComputerDown1
            // 
            this.ucComputerDown1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.ucComputerDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucComputerDown1.ForeColor = System.Drawing.Color.Black;
            this.ucComputerDown1.Location = new System.Drawing.Point(0, 0);
            this.ucComputerDown1.Name = "ucComputerDown1";
            this.ucComputerDown1.Size = new System.Drawing.Size(402, 206);
            this.ucComputerDown1.TabIndex = 2;
            // 
            // tabComputerDown
            // 
            this.tabComputerDown.AttachedControl = this.superTabControlPanel8;
            this.tabComputerDown.GlobalItem = false;
            this.tabComputerDown.Name = "ComputerDown";
            superTabLinearGradientColorTable7.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable6.Background = superTabLinearGradientColorTable7;
            superTabColorStates6.Normal = superTabItemStateColorTable6;
            superTabItemColorTable6.Default = superTabColorStates6;
            this.tabComputerDown.TabColor = superTabItemColorTable6;
            this.tabComputerDown.Text = "ComputerDown";
            // 
            // superTabControlPanel9
            // 
            this.superTabControlPanel9.Controls.Add(this.ucSessionStateChanged1);
            this.superTabControlPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel9.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel9.Name = "superTabControlPanel9";
            this.superTabControlPanel9.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel9.TabIndex = 0;
            this.superTabControlPanel9.TabItem = this.tabSessionStateChanged;
            // 
            // ucSessionStateChanged1
            // 
            this.ucSessionStateChanged1.BackColor = System.Drawing.Color.White;
            this.ucSessionStateChanged1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucSessionStateChanged1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucSessionStateChanged1.ForeColor = System.Drawing.Color.Black;
            this.ucSessionStateChanged1.Location = new System.Drawing.Point(0, 0);
            this.ucSessionStateChanged1.Name = "ucSessionStateChanged1";
            this.ucSessionStateChanged1.Size = new System.Drawing.Size(402, 206);
            this.ucSessionStateChanged1.TabIndex = 0;
            // 
            // tabSessionStateChanged
            // 
            this.tabSessionStateChanged.AttachedControl = this.superTabControlPanel9;
            this.tabSessionStateChanged.GlobalItem = false;
            this.tabSessionStateChanged.Name = "SessionStateChanged";
            superTabLinearGradientColorTable8.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable7.Background = superTabLinearGradientColorTable8;
            superTabColorStates7.Normal = superTabItemStateColorTable7;
            superTabItemColorTable7.Default = superTabColorStates7;
            this.tabSessionStateChanged.TabColor = superTabItemColorTable7;
            this.tabSessionStateChanged.Text = "SessionStateChanged";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.ucStressLevelTrigger1);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(402, 206);
            this.superTabControlPanel2.TabIndex = 0;
            this.superTabControlPanel2.TabItem = this.tabCostumStress;
            // 
            // ucStressLevelTrigger1
            // 
            this.ucStressLevelTrigger1.BackColor = System.Drawing.Color.White;
            this.ucStressLevelTrigger1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucStressLevelTrigger1.ForeColor = System.Drawing.Color.Black;
            this.ucStressLevelTrigger1.Location = new System.Drawing.Point(0, 0);
            this.ucStressLevelTrigger1.Name = "ucStressLevelTrigger1";
            this.ucStressLevelTrigger1.Size = new System.Drawing.Size(402, 206);
            this.ucStressLevelTrigger1.TabIndex = 0;
            // 
            // tabCostumStress
            // 
            this.tabCostumStress.AttachedControl = this.superTabControlPanel2;
            this.tabCostumStress.GlobalItem = false;
            this.tabCostumStress.Name = "CostumStress";
            this.tabCostumStress.TabColor = superTabItemColorTable2;
            this.tabCostumStress.Text = "CostumStress";
            // 
            // ucFollowupActionManagment1
            // 
            this.ucFollowupActionManagment1.BackColor = System.Drawing.Color.White;
            this.ucFollowupActionManagment1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucFollowupActionManagment1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucFollowupActionManagment1.ForeColor = System.Drawing.Color.Black;
            this.ucFollowupActionManagment1.Location = new System.Drawing.Point(0, 0);
            this.ucFollowupActionManagment1.Name = "ucFollowupActionManagment1";
            this.ucFollowupActionManagment1.Size = new System.Drawing.Size(402, 231);
            this.ucFollowupActionManagment1.TabIndex = 2;
            // 
            // tabFollowupActions
            // 
            this.tabFollowupActions.AttachedControl = this.superTabControlPanel5;
            this.tabFollowupActions.GlobalItem = false;
            this.tabFollowupActions.Name = "FollowupActions";
            superTabLinearGradientColorTable9.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.White};
            superTabItemStateColorTable8.Background = superTabLinearGradientColorTable9;
            superTabColorStates8.Normal = superTabItemStateColorTable8;
            superTabItemColorTable8.Default = superTabColorStates8;
            this.tabFollowupActions.TabColor = superTabItemColorTable8;
            this.tabFollowupActions.Text = "FollowUpActions";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.Size = new System.Drawing.Size(402, 25);
            this.superTabControlPanel5.TabIndex = 0;
            this.superTabControlPanel5.TabItem = this.tabFollowupActions;
            // 
            // pnlDescription
            // 
            this.pnlDescription.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlDescription.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlDescription.Controls.Add(this.btnBack);
            this.pnlDescription.Controls.Add(this.btnNextFinish);
            this.pnlDescription.Controls.Add(this.btnCancel);
            this.pnlDescription.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDescription.Location = new System.Drawing.Point(0, 424);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Size = new System.Drawing.Size(402, 35);
            this.pnlDescription.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDescription.Style.BackColor1.Color = System.Drawing.Color.FromArgb(233, 239, 243);
            this.pnlDescription.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlDescription.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlDescription.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlDescription.Style.GradientAngle = 90;
            this.pnlDescription.TabIndex = 0;
            // 
            // btnBack
            // 
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBack.Enabled = false;
            this.btnBack.Location = new System.Drawing.Point(162, 6);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNextFinish
            // 
            this.btnNextFinish.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNextFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextFinish.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNextFinish.Location = new System.Drawing.Point(243, 6);
            this.btnNextFinish.Name = "btnNextFinish";
            this.btnNextFinish.Size = new System.Drawing.Size(75, 23);
            this.btnNextFinish.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNextFinish.TabIndex = 1;
            this.btnNextFinish.Text = "&Next";
            this.btnNextFinish.Click += new System.EventHandler(this.btnNextFinish_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(324, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlAdd
            // 
            this.pnlAdd.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlAdd.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlAdd.Controls.Add(this.ucLabelHeader1);
            this.pnlAdd.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlAdd.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAdd.Location = new System.Drawing.Point(0, 0);
            this.pnlAdd.Name = "pnlAdd";
            this.pnlAdd.Size = new System.Drawing.Size(402, 91);
            this.pnlAdd.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlAdd.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlAdd.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlAdd.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlAdd.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlAdd.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlAdd.Style.GradientAngle = 90;
            this.pnlAdd.TabIndex = 3;
            this.pnlAdd.Visible = false;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Configure the conditions and follow-up actions for a new trigger to be recorded by ZalriVio.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Add New Trigger";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(402, 91);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // pnlEdit
            // 
            this.pnlEdit.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlEdit.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlEdit.Controls.Add(this.ucLabelHeader2);
            this.pnlEdit.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEdit.Location = new System.Drawing.Point(0, 91);
            this.pnlEdit.Name = "pnlEdit";
            this.pnlEdit.Size = new System.Drawing.Size(402, 89);
            this.pnlEdit.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlEdit.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlEdit.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlEdit.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlEdit.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlEdit.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlEdit.Style.GradientAngle = 90;
            this.pnlEdit.TabIndex = 4;
            // 
            // ucLabelHeader2
            // 
            this.ucLabelHeader2.Description = "Configure the conditions and follow-up actions for the selected trigger.";
            this.ucLabelHeader2.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader2.Header = "Edit Trigger";
            this.ucLabelHeader2.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader2.Name = "ucLabelHeader2";
            this.ucLabelHeader2.Size = new System.Drawing.Size(402, 89);
            this.ucLabelHeader2.TabIndex = 0;
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx2.Location = new System.Drawing.Point(0, 180);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(402, 13);
            this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx2.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 5;
            // 
            // AddEditTriggerDialog
            // 
            this.AcceptButton = this.btnNextFinish;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(402, 459);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.pnlDescription);
            this.Controls.Add(this.panelEx2);
            this.Controls.Add(this.pnlEdit);
            this.Controls.Add(this.pnlAdd);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(410, 450);
            this.Name = "AddEditTriggerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Trigger";
            this.Shown += new System.EventHandler(this.AddEditTriggerDialog_Shown);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.superTabControlPanel11.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel10.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel7.ResumeLayout(false);
            this.superTabControlPanel6.ResumeLayout(false);
            this.superTabControlPanel8.ResumeLayout(false);
            this.superTabControlPanel9.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.pnlDescription.ResumeLayout(false);
            this.pnlAdd.ResumeLayout(false);
            this.pnlEdit.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.PanelEx pnlDescription;
        private DevComponents.DotNetBar.ButtonX btnBack;
        private DevComponents.DotNetBar.ButtonX btnNextFinish;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem tabSelectType;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        private DevComponents.DotNetBar.SuperTabItem tabFilter;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private DevComponents.DotNetBar.SuperTabItem tabCustomSchedule;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel10;
        private DevComponents.DotNetBar.SuperTabItem tabAdvancedCostumStress;
        private DevComponents.DotNetBar.SuperTabItem tabCostumStress;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel6;
        private DevComponents.DotNetBar.SuperTabItem tabSummary;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel5;
        private DevComponents.DotNetBar.SuperTabItem tabFollowupActions;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel7;
        private DevComponents.DotNetBar.SuperTabItem tabScheduleAndRate;
        private DevComponents.DotNetBar.SuperTabItem tabScheduledFilter;
        private ucScheduleAndRate ucScheduleAndRate1;
        private ucFilterSettings ucFilterSettings1;
        private paConsole.UI.IncidentTriggers.ScheduledTriggersUI.ucScheduleTrigger ucScheduleTrigger1;
        private ucStressLevelTrigger ucStressLevelTrigger1;
        private ucStressLevelTrigger ucAdvancedTrigger;
        private paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions.ucFollowupActionManagment ucFollowupActionManagment1;
        private ucTriggerSummary ucTriggerSummary1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel8;
        private DevComponents.DotNetBar.SuperTabItem tabComputerDown;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel9;
        private DevComponents.DotNetBar.SuperTabItem tabSessionStateChanged;
        private ucSessionStateChanged ucSessionStateChanged1;
        private ucComputerDown ucComputerDown1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.PanelEx pnlAdd;
        private DevComponents.DotNetBar.PanelEx pnlEdit;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private ucSelectTriggerType ucSelectTriggerType1;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader2;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel11;
        private paConsole.UI.IncidentTriggers.AddEditTrigger.ScheduleTriggerControls.ucScheduledFilterSettings ucScheduledFilterSettings1;
    }
}
