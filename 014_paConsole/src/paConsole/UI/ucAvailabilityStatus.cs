/*
 * A WinForms user control that lists machines from a paMachineAvailabilityCollection in a grid and
 * starts setup, .NET install or agent-upgrade work on thread-pool threads for all, selected or
 * failed rows. Init or UpdateVersions binds a collection to the grid and subscribes to its finish
 * and progress events, whose handlers re-post themselves to the UI thread with BeginInvoke before
 * touching controls. Per-item progress events from Init's collection are queued under a lock and
 * drained by gridUpdatesTimer, which refreshes each affected row; that draining only starts once
 * StartUpdatesTimer is called. A second timer copies the selected machine's description into the
 * text box every 500 ms. BeforeRunItems fires before work is queued, and evntTestExecutionFinished
 * fires after the collection reports completion.
 */
namespace paConsole.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Controls;

    using paConsole.UI.Properties;
    using paConsole.UI.Wizards;

    using CalnoRix.ZalriVio;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.General;


    public class ucAvailabilityStatus : UserControl
    {
        private IContainer components;
        private RibbonBar barControl;
        private ButtonItem btnRunSelected;
        private ButtonItem btnRunAll;
        private ButtonItem btnRerunFailed;
        private ButtonItem btnRemoveFailed;
        private ButtonItem btnRemoveSelected;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;
        private ProgressBarX progressBarX1;
        private LabelX lblProgress;
        private LabelX labelX1;
        private DataGridViewX dgvTestRecords;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewImageColumn dataGridViewImageColumn2;
        private DataGridViewProgressBarColumn dataGridViewProgressBarColumn1;
        private ButtonItem btnUpdatVersion;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem uncheckPingReplyToolStripMenuItem;
        private PanelEx panelEx1;
        private TextBoxX txtDescription;
        private SplitContainer splitContainer1;
        private ButtonItem btnCheckPing;
        private System.Windows.Forms.Timer timer1;
        private ButtonItem btnInstallDotNet;
        private DataGridViewImageColumn colImage;
        private DataGridViewTextBoxColumn colComputerName;
        private DataGridViewProgressBarColumn colProgress;
        private DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.Timer gridUpdatesTimer;

        /// <summary>
        /// The collection bound to the grid; Init and UpdateVersions replace it and move the finish
        /// and progress subscriptions to the new instance.
        /// </summary>
        private paMachineAvailabilityCollection data;
        //membmers for update progress
        private Queue<SetupItemPropertyChangedEventArgs> gridUpdatesQueue = new Queue<SetupItemPropertyChangedEventArgs>();

        /// <summary>
        /// Raised from data_evntTestFinished on the UI thread, after the success flag and the
        /// Update version button have been refreshed.
        /// </summary>
        public event EventHandler evntTestExecutionFinished;
        private void FireTestExecutionFinished()
        {
            if (evntTestExecutionFinished != null)
                evntTestExecutionFinished(this, EventArgs.Empty);
        }
        /// <summary>
        /// Set on every grid selection change; null unless exactly one row is selected, and read by
        /// timer1_Tick to fill the description box.
        /// </summary>
        private paMachineSetupItem selectedMachine;

        private paMachineAvailabilityCollection MisVersionCollection = null;
        
       /// <summary>
       /// Set to true by UpdateVersions; from then on the Update version button upgrades every item
       /// rather than only the selected rows with a mismatched version.
       /// </summary>
       private bool bUpgradingMode = false;
       /// <summary>
       /// AutoGenerateColumns is turned off so the grid shows only the designer columns, which bind
       /// by DataPropertyName.
       /// </summary>
       public ucAvailabilityStatus()
       {
           InitializeComponent();
           MisVersionCollection = new paMachineAvailabilityCollection();
           dgvTestRecords.AutoGenerateColumns = false;
       }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a three-row table holding an 80-pixel ribbon bar, a grid/description
        /// split that fills the rest, and a 28-pixel progress row whose height bProgressBarVissible
        /// switches between 28 and 0. timer1 starts enabled; gridUpdatesTimer starts stopped.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.barControl = new DevComponents.DotNetBar.RibbonBar();
            this.btnUpdatVersion = new DevComponents.DotNetBar.ButtonItem();
            this.btnRunAll = new DevComponents.DotNetBar.ButtonItem();
            this.btnRunSelected = new DevComponents.DotNetBar.ButtonItem();
            this.btnRemoveSelected = new DevComponents.DotNetBar.ButtonItem();
            this.btnRerunFailed = new DevComponents.DotNetBar.ButtonItem();
            this.btnRemoveFailed = new DevComponents.DotNetBar.ButtonItem();
            this.btnCheckPing = new DevComponents.DotNetBar.ButtonItem();
            this.btnInstallDotNet = new DevComponents.DotNetBar.ButtonItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblProgress = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvTestRecords = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.colComputerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProgress = new paConsole.UI.Wizards.DataGridViewProgressBarColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.txtDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uncheckPingReplyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridViewProgressBarColumn1 = new paConsole.UI.Wizards.DataGridViewProgressBarColumn();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.gridUpdatesTimer = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTestRecords)).BeginInit();
            this.panelEx1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // barControl
            // 
            this.barControl.AutoOverflowEnabled = true;
            this.barControl.BackgroundMouseOverStyle.Class = "";
            this.barControl.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.barControl.BackgroundStyle.Class = "";
            this.barControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.barControl, 2);
            this.barControl.ContainerControlProcessDialogKey = true;
            this.barControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.barControl.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnUpdatVersion,
            this.btnRunAll,
            this.btnRunSelected,
            this.btnRemoveSelected,
            this.btnRerunFailed,
            this.btnRemoveFailed,
            this.btnCheckPing,
            this.btnInstallDotNet});
            this.barControl.ItemSpacing = 10;
            this.barControl.LicenseKey = "DOTNETBAR-LICENSE-KEY-PLACEHOLDER";
            this.barControl.Location = new System.Drawing.Point(0, 0);
            this.barControl.Margin = new System.Windows.Forms.Padding(0);
            this.barControl.Name = "barControl";
            this.barControl.Size = new System.Drawing.Size(615, 80);
            this.barControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.barControl.TabIndex = 1;
            this.barControl.TitleStyle.Class = "";
            this.barControl.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.barControl.TitleStyleMouseOver.Class = "";
            this.barControl.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.barControl.TitleVisible = false;
            // 
            // btnUpdatVersion
            // 
            this.btnUpdatVersion.Image = global::paConsole.UI.Properties.Resources.Update_Version_32;
            this.btnUpdatVersion.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnUpdatVersion.Name = "btnUpdatVersion";
            this.btnUpdatVersion.SubItemsExpandWidth = 14;
            this.btnUpdatVersion.Text = "Update version";
            this.btnUpdatVersion.Visible = false;
            this.btnUpdatVersion.Click += new System.EventHandler(this.btnUpdatVersion_Click);
            // 
            // btnRunAll
            // 
            this.btnRunAll.Image = global::paConsole.UI.Properties.Resources.Test_All_32;
            this.btnRunAll.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRunAll.Name = "btnRunAll";
            this.btnRunAll.SubItemsExpandWidth = 14;
            this.btnRunAll.Text = "Deploy to all";
            this.btnRunAll.Click += new System.EventHandler(this.btnRunAll_Click);
            // 
            // btnRunSelected
            // 
            this.btnRunSelected.Image = global::paConsole.UI.Properties.Resources.Test_Selected_32;
            this.btnRunSelected.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRunSelected.Name = "btnRunSelected";
            this.btnRunSelected.SubItemsExpandWidth = 14;
            this.btnRunSelected.Text = "Deploy to selected";
            this.btnRunSelected.Click += new System.EventHandler(this.btnRunSelected_Click);
            // 
            // btnRemoveSelected
            // 
            this.btnRemoveSelected.Image = global::paConsole.UI.Properties.Resources.Remove_Selected_32;
            this.btnRemoveSelected.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRemoveSelected.Name = "btnRemoveSelected";
            this.btnRemoveSelected.SubItemsExpandWidth = 14;
            this.btnRemoveSelected.Text = "Remove selected";
            this.btnRemoveSelected.Click += new System.EventHandler(this.btnRemoveSelected_Click);
            // 
            // btnRerunFailed
            // 
            this.btnRerunFailed.Image = global::paConsole.UI.Properties.Resources.rerunfailed;
            this.btnRerunFailed.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRerunFailed.Name = "btnRerunFailed";
            this.btnRerunFailed.SubItemsExpandWidth = 14;
            this.btnRerunFailed.Text = "Retry failed";
            this.btnRerunFailed.Click += new System.EventHandler(this.btnRerunFailed_Click);
            // 
            // btnRemoveFailed
            // 
            this.btnRemoveFailed.Image = global::paConsole.UI.Properties.Resources.removeFailed_32;
            this.btnRemoveFailed.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRemoveFailed.Name = "btnRemoveFailed";
            this.btnRemoveFailed.SubItemsExpandWidth = 14;
            this.btnRemoveFailed.Text = "Remove failed";
            this.btnRemoveFailed.Click += new System.EventHandler(this.btnRemoveFailed_Click);
            // 
            // btnCheckPing
            // 
            this.btnCheckPing.Checked = true;
            this.btnCheckPing.Image = global::paConsole.UI.Properties.Resources.Checkping32;
            this.btnCheckPing.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnCheckPing.Name = "btnCheckPing";
            this.btnCheckPing.SubItemsExpandWidth = 14;
            this.btnCheckPing.Text = "Check Ping";
            this.btnCheckPing.Click += new System.EventHandler(this.btnCheckPing_Click);
            // 
            // btnInstallDotNet
            // 
            this.btnInstallDotNet.Image = global::paConsole.UI.Properties.Resources.Test_All_32;
            this.btnInstallDotNet.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnInstallDotNet.Name = "btnInstallDotNet";
            this.btnInstallDotNet.SubItemsExpandWidth = 14;
            this.btnInstallDotNet.Text = "Deploy .NET Framework";
            this.btnInstallDotNet.Click += new System.EventHandler(this.btnInstallDotNet_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.lblProgress);
            this.panel1.Controls.Add(this.labelX1);
            this.panel1.Controls.Add(this.progressBarX1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 321);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(615, 28);
            this.panel1.TabIndex = 2;
            // 
            // lblProgress
            // 
            this.lblProgress.BackgroundStyle.Class = "";
            this.lblProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProgress.Location = new System.Drawing.Point(323, 2);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(227, 20);
            this.lblProgress.TabIndex = 4;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(83, 20);
            this.labelX1.TabIndex = 3;
            this.labelX1.Text = "Progress:";
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.Class = "";
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(107, 3);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.Size = new System.Drawing.Size(210, 20);
            this.progressBarX1.TabIndex = 0;
            this.progressBarX1.Text = "progressBarX1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.barControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(615, 349);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 2);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 83);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgvTestRecords);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelEx1);
            this.splitContainer1.Size = new System.Drawing.Size(609, 235);
            this.splitContainer1.SplitterDistance = 147;
            this.splitContainer1.TabIndex = 5;
            // 
            // dgvTestRecords
            // 
            this.dgvTestRecords.AllowUserToAddRows = false;
            this.dgvTestRecords.AllowUserToDeleteRows = false;
            this.dgvTestRecords.AllowUserToResizeRows = false;
            this.dgvTestRecords.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTestRecords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colImage,
            this.colComputerName,
            this.colProgress,
            this.colDescription});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTestRecords.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTestRecords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTestRecords.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvTestRecords.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dgvTestRecords.Location = new System.Drawing.Point(0, 0);
            this.dgvTestRecords.Name = "dgvTestRecords";
            this.dgvTestRecords.ReadOnly = true;
            this.dgvTestRecords.RowHeadersVisible = false;
            this.dgvTestRecords.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTestRecords.Size = new System.Drawing.Size(609, 147);
            this.dgvTestRecords.TabIndex = 3;
            this.dgvTestRecords.SelectionChanged += new System.EventHandler(this.dgvTestRecords_SelectionChanged);
            // 
            // colImage
            // 
            this.colImage.DataPropertyName = "imgHeader";
            this.colImage.HeaderText = "";
            this.colImage.Name = "colImage";
            this.colImage.ReadOnly = true;
            this.colImage.Width = 40;
            // 
            // colComputerName
            // 
            this.colComputerName.DataPropertyName = "ComputerName";
            this.colComputerName.HeaderText = "Computer";
            this.colComputerName.Name = "colComputerName";
            this.colComputerName.ReadOnly = true;
            // 
            // colProgress
            // 
            this.colProgress.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colProgress.DataPropertyName = "Progress";
            this.colProgress.FillWeight = 30F;
            this.colProgress.HeaderText = "Progress";
            this.colProgress.Name = "colProgress";
            this.colProgress.ReadOnly = true;
            // 
            // colDescription
            // 
            this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescription.DataPropertyName = "Description";
            this.colDescription.FillWeight = 70F;
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.txtDescription);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(609, 84);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 4;
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.Color.White;
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.Location = new System.Drawing.Point(0, 0);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(609, 84);
            this.txtDescription.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uncheckPingReplyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(177, 26);
            // 
            // uncheckPingReplyToolStripMenuItem
            // 
            this.uncheckPingReplyToolStripMenuItem.Name = "uncheckPingReplyToolStripMenuItem";
            this.uncheckPingReplyToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.uncheckPingReplyToolStripMenuItem.Text = "Uncheck Ping reply";
            this.uncheckPingReplyToolStripMenuItem.Click += new System.EventHandler(this.uncheckPingReplyToolStripMenuItem_Click);
            // 
            // dataGridViewProgressBarColumn1
            // 
            this.dataGridViewProgressBarColumn1.DataPropertyName = "Progress";
            this.dataGridViewProgressBarColumn1.HeaderText = "Progress";
            this.dataGridViewProgressBarColumn1.Name = "dataGridViewProgressBarColumn1";
            this.dataGridViewProgressBarColumn1.ReadOnly = true;
            this.dataGridViewProgressBarColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewProgressBarColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "imgHeader";
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Width = 40;
            // 
            // dataGridViewImageColumn2
            // 
            this.dataGridViewImageColumn2.DataPropertyName = "imgSuccess";
            this.dataGridViewImageColumn2.HeaderText = "Result";
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.ReadOnly = true;
            this.dataGridViewImageColumn2.Width = 40;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // gridUpdatesTimer
            // 
            this.gridUpdatesTimer.Interval = 500;
            this.gridUpdatesTimer.Tick += new System.EventHandler(this.gridUpdatesTimer_Tick);
            // 
            // ucAvailabilityStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucAvailabilityStatus";
            this.Size = new System.Drawing.Size(615, 349);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTestRecords)).EndInit();
            this.panelEx1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

       public void Init(paMachineAvailabilityCollection oTestCollection)
        {
            InitPropertyChangedOfItems(oTestCollection);
            // Hides the progress row until a run starts.
            bProgressBarVissible = false;
            // Rebinding the same instance is skipped, so a repeated Init with one collection does
            // not add duplicate handlers.
            if (data != oTestCollection)
            {
                if (data != null)
                {
                    data.evntTestFinished -= new EventHandler(data_evntTestFinished);
                    data.evntMachineTestProgress -= new EventHandler<TestProgressEventArgs>(data_evntMachineTestProgress);
                }
                data = oTestCollection;
                data.evntTestFinished += new EventHandler(data_evntTestFinished);
                data.evntMachineTestProgress += new EventHandler<TestProgressEventArgs>(data_evntMachineTestProgress);
                data.MachineItemProgress += new EventHandler<SetupItemPropertyChangedEventArgs>(data_MachineItemProgress);
                dgvTestRecords.DataSource = data;

                // Sorts by computer name ascending once the new source is bound.
                var sortByComputerNameMode = dgvTestRecords.Columns["colComputerName"];
                dgvTestRecords.Sort(sortByComputerNameMode , ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Can run on any thread; the lock pairs with the one in gridUpdatesTimer_Tick, which
        /// dequeues on the UI thread.
        /// </summary>
        private void data_MachineItemProgress(object sender, SetupItemPropertyChangedEventArgs e)
        {
            lock (gridUpdatesQueue)
            {
                gridUpdatesQueue.Enqueue(e);
            }
        }

        private void InitPropertyChangedOfItems(paMachineAvailabilityCollection oTestCollection)
        {
        }

        public void RunAll()
        {
            RunItems(data.ToArray());
        }

        private bool pageVisited;
        /// <summary>
        /// Only the first call runs every item; later calls return at once because pageVisited
        /// stays true.
        /// </summary>
        public void RunSelectionForTheFirstTime()
        {
            if (pageVisited == true)
                return;
            pageVisited = true;
            RunAll();
        }

        void data_evntMachineTestProgress(object sender, TestProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // If sxGeneralHelper.WaitForHandle returns false this progress update is dropped
                // rather than posted.
                if(!sxGeneralHelper.WaitForHandle(this,2))
                    return;
                this.BeginInvoke(new EventHandler<TestProgressEventArgs>(data_evntMachineTestProgress), new object[] { sender, e });
                return;
            }
            // The bar receives the raw values, while the clamping below only affects the label.
            progressBarX1.Value = e.Current;
            progressBarX1.Maximum = e.Total;
            int current = e.Current;
            int total = e.Total;
            // Negative counts show as zero in the label; for example Current -1 and Total 10 give
            // "0 of 10 completed", and Current 3 gives "3 of 10 completed".
            if (current < 0)
                current = 0;
            if (total < 0)
                total = 0;
            lblProgress.Text = string.Format("{0} of {1} completed", current , total  );
        }

    
        private void UpdateSelectedMachine()
        {
            if (dgvTestRecords.SelectedRows.Count == 1)
                selectedMachine = dgvTestRecords.SelectedRows[0].DataBoundItem as paMachineSetupItem;
            else
                selectedMachine = null;
        }

        /// <summary>
        /// When sxGeneralHelper.QueueSafeInvoke returns true the method returns without touching
        /// controls; exceptions are written to Trace and not rethrown.
        /// </summary>
        private void UpdateTextDescription()
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this))
                    return;


                if (data == null)
                    return;

                if (dgvTestRecords.SelectedRows.Count != 1)
                    txtDescription.Text = string.Empty;
                else
                {
                    paMachineSetupItem oItem = dgvTestRecords.SelectedRows[0].DataBoundItem as paMachineSetupItem;
                    if (oItem != null)
                        txtDescription.Text = oItem.Description;
                    else
                        txtDescription.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
             System.Diagnostics.Trace.WriteLine("Error during UpdateTextDescription in  AvailabilityStatus. " + sxDebug.GetRecursiveException(ex));
            }
        }

        void data_evntTestFinished(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                if (!sxGeneralHelper.WaitForHandle(this,2))
                    return;
                this.BeginInvoke(new EventHandler(data_evntTestFinished), new object[] { sender, e });
                return;
            }

            // Runs on the UI thread after the re-post above. It hides the progress row and
            // recomputes the cached success flag from the whole collection.
            bProgressBarVissible = false;
            _bAllItemsSuccess = oMachineCollection.IsAllSuccess();
            btnUpdatVersion.Visible = oMachineCollection.AnyUpgradsNeeded();
            barControl.Refresh();
            FireTestExecutionFinished();
            // Cleared last, so the next tick of gridUpdatesTimer that finds queued updates drains
            // them and then stops the timer.
            deploying = false;
        }

        private void RunItems(paMachineSetupItem[] arr)
        {
            // PrepareTest may return a different array; when it returns null or an empty array,
            // nothing is queued and BeforeRunItems is not raised.
            arr = data.PrepareTest(arr);
            if (arr == null || arr.Length == 0)
            {
                return;
            }
            FireBeforeRunItems();
            bProgressBarVissible = true;

            foreach (paMachineSetupItem item in arr)
            {
                paClientCommAgent client =  item.GetClient();
                // Each item's client runs RunSetupAsync on a pool thread, with the item passed as
                // the callback state.
                ThreadPool.QueueUserWorkItem(new WaitCallback(client.RunSetupAsync) , item);
            }
        }

        /// <summary>
        /// Works only on items whose test state is not Success. An item whose DotNet state is
        /// Pending gets a message telling the user to pass the pre-requisites test first; only
        /// items whose DotNet state is Failed are installed, and any other state is passed over
        /// silently.
        /// </summary>
        private void InstallDotNet(paMachineSetupItem[] arr)
        {
            if (arr == null || arr.Length == 0)
            {
                return;
            }

            List<paMachineSetupItem> readyForinstall = new List<paMachineSetupItem>();

            foreach (paMachineSetupItem item in arr)
            {

                if (item.Success == eTestState.Success)
                    continue;

                switch (item.DotNet)
                {
                    case eTestState.Pending:
                        item.Description = "Before installing DotNet framework remotely you must complete the pre-requisites test successfully.";
                       item.RefreshDisplay();
                        continue;
                    case eTestState.Failed :
                        readyForinstall.Add(item);
                        continue;
                }
            }

            if (readyForinstall.Count == 0)
                return;

            arr = readyForinstall.ToArray();
            arr = data.PrepareTest(arr);

            FireBeforeRunItems();
            
            bProgressBarVissible = true;

            foreach (paMachineSetupItem item in arr)
            {
                paClientCommAgent client = item.GetClient();
                ThreadPool.QueueUserWorkItem(new WaitCallback(client.InstallWithDotNetDistrebution), item);
            }
        }

        private void UpgradeItems(paMachineSetupItem[] arr)
        {
            if (arr == null || arr.Length == 0)
            {
                return;
            }

            FireBeforeRunItems();



            bProgressBarVissible = true;
            // The bar maximum is taken from the count passed in, before PrepareTest runs.
            progressBarX1.Value = 0;
            progressBarX1.Maximum = arr.Length;


            arr = data.PrepareTest(arr);

            foreach (paMachineSetupItem item in arr)
            {
                paClientCommAgent client = item.GetClient();
                // Each item's progress is set to 3 just before its upgrade is queued.
                item.Progress = 3;
                ThreadPool.QueueUserWorkItem(new WaitCallback(client.UpgradeServerAgentAsync), item);
            }
        }

        /// <summary>
        /// Removes each item from the bound collection, then recomputes the success flag and lets
        /// the collection refresh its overall progress.
        /// </summary>
        private void RemoveItems(paMachineSetupItem[] arr)
        {
            foreach (paMachineSetupItem item in arr)
            {
                data.Remove(item);
            }

            _bAllItemsSuccess = oMachineCollection.IsAllSuccess();
            data.RefreshProgress();
        }

        private void btnRunAll_Click(object sender, EventArgs e)
        {
            RunItems(data.ToArray());
        }

        /// <summary>
        /// Returns an empty array when no collection is bound; otherwise returns the bound item of
        /// every selected row.
        /// </summary>
        private paMachineSetupItem[] GetSelected()
        {
            if (dgvTestRecords.SelectedRows == null || data == null)
                return new paMachineSetupItem[0];
            List<paMachineSetupItem> selected = new List<paMachineSetupItem>();
            foreach (DataGridViewRow row in dgvTestRecords.SelectedRows)
                selected.Add((paMachineSetupItem)row.DataBoundItem);
            return selected.ToArray();
        }
        /// <summary>
        /// Scans the whole bound collection, so data must already be set by Init or UpdateVersions.
        /// </summary>
        private paMachineSetupItem[] GetFailed()
        {              
            List<paMachineSetupItem> selected = new List<paMachineSetupItem>();
            foreach (paMachineSetupItem row in data)
                if (row.Success == eTestState.Failed)
                    selected.Add(row);
            return selected.ToArray();
        }
        /// <summary>
        /// Keeps a selected row only when it both reports a different version and is upgradable.
        /// </summary>
        private paMachineSetupItem[] GetMisMatchVersion()
        {
            if (dgvTestRecords.SelectedRows == null || data == null)
                return new paMachineSetupItem[0];
            List<paMachineSetupItem> selected = new List<paMachineSetupItem>();
            foreach (DataGridViewRow row in dgvTestRecords.SelectedRows)
            {
                paMachineSetupItem machine = (paMachineSetupItem)row.DataBoundItem;
                if (machine.bDiferentVersionDiscovered && machine.bIsUpgradable)
                do
                {
                    selected.Add(machine);
                } while (false);
            }
            return selected.ToArray();
        }
        private void btnRunSelected_Click(object sender, EventArgs e)
        {
            RunItems(GetSelected());
        }
        private void btnRerunFailed_Click(object sender, EventArgs e)
        {
            RunItems(GetFailed());
        }
        private void btnRemoveFailed_Click(object sender, EventArgs e)
        {
            RemoveItems(GetFailed());
        }

        private void btnRemoveSelected_Click(object sender, EventArgs e)
        {
            RemoveItems(GetSelected());
        }

        private bool _bAllItemsSuccess;

        public paMachineAvailabilityCollection oMachineCollection
        {
            get { return data; }
        }

        /// <summary>
        /// Holds the value computed at the last finish or removal; it is false until one of those
        /// happens.
        /// </summary>
        public bool bAllItemsSuceess
        {
            get
            {
                return _bAllItemsSuccess; ;
            }
        }

        /// <summary>
        /// Visibility is stored as the height of the third table row: 28 means shown and 0 means
        /// hidden.
        /// </summary>
        private bool bProgressBarVissible
        {
            get { return (this.tableLayoutPanel1.RowStyles[2].Height == 28); }
            set
            {
                int iHeight = value ? 28 : 0;
                this.tableLayoutPanel1.RowStyles[2].Height = (float)iHeight;
            }
        }
        /// <summary>
        /// Set by StartUpdatesTimer and cleared by data_evntTestFinished. While it is true,
        /// gridUpdatesTimer keeps running even after it drains the queue.
        /// </summary>
        private bool deploying;
        /// <summary>
        /// Callers start this before work runs so that queued row updates are applied every 500 ms.
        /// </summary>
        public void StartUpdatesTimer()
        {
            deploying = true;   
            gridUpdatesTimer.Start();
        }
        private void btnUpdatVersion_Click(object sender, EventArgs e)
        {
            // In upgrade mode every bound item is upgraded; otherwise only selected rows that pass
            // GetMisMatchVersion.
            this.UpgradeItems(bUpgradingMode ? data.ToArray() : GetMisMatchVersion());
        }
        public event EventHandler BeforeRunItems;
        private void FireBeforeRunItems()
        {
            if (BeforeRunItems != null)
                BeforeRunItems(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches the control into upgrade mode. It hides the run and remove-failed buttons,
        /// shows Update version, and binds a fresh collection built from the records through
        /// CreateSetupItem. It then starts upgrading every item at once.
        /// </summary>
        public void UpdateVersions(IEnumerable<paMachineRecord> machines)
        {
            bProgressBarVissible = false;
            btnUpdatVersion.Visible = true;
            btnRemoveFailed.Visible = false;
            btnRunAll.Visible = false;
            btnRunSelected.Visible = false;

            bUpgradingMode = true;
            if (data != null)
            {
                data.evntTestFinished -= new EventHandler(data_evntTestFinished);
                data.evntMachineTestProgress -= new EventHandler<TestProgressEventArgs>(data_evntMachineTestProgress);
            }
            data = new paMachineAvailabilityCollection();

            data.evntTestFinished += new EventHandler(data_evntTestFinished);
            data.evntMachineTestProgress += new EventHandler<TestProgressEventArgs>(data_evntMachineTestProgress);

            dgvTestRecords.DataSource = data;

            foreach (paMachineRecord machine in machines)
            {
                paMachineSetupItem item = machine.CreateSetupItem();
                data.Add(item);
            }

            UpgradeItems(data.ToArray());

        }

        private void uncheckPingReplyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            paMachineSetupItem[] selected = this.GetSelected();
            foreach (paMachineSetupItem item in selected)
            {
                item.CheckPing = false;
            }
        }

        private void dgvTestRecords_SelectionChanged(object sender, EventArgs e)
        {
            UpdateSelectedMachine();
            SetCheckPingButton();
            
        }

        /// <summary>
        /// Several selected rows force the button checked, and one row mirrors that machine's
        /// CheckPing flag. With no selection the button keeps its state.
        /// </summary>
        private void SetCheckPingButton()
        {
            if (dgvTestRecords.SelectedRows.Count > 1)
                btnCheckPing.Checked = true;

            if (dgvTestRecords.SelectedRows.Count == 1)
            {
                paMachineSetupItem machine = (paMachineSetupItem)dgvTestRecords.SelectedRows[0].DataBoundItem;
                if (machine != null)
                    btnCheckPing.Checked = machine.CheckPing;
            }
        }

        /// <summary>
        /// Flips the button and applies the new value to every selected machine; with nothing
        /// selected only the button changes.
        /// </summary>
        private void btnCheckPing_Click(object sender, EventArgs e)
        {
            bool check = !btnCheckPing.Checked;
            paMachineSetupItem[] selected = this.GetSelected();
            foreach (paMachineSetupItem machine in selected)
            {
                machine.CheckPing = check;
            }
            btnCheckPing.Checked = check;
        }



        /// <summary>
        /// Runs every 500 ms, so the description box follows later changes to the selected
        /// machine's Description without needing a selection change.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            var machine = this.selectedMachine;
            string description = string.Empty;
            if (machine != null)
                description = machine.Description;

            this.txtDescription.Text = description;
        }

        private void btnInstallDotNet_Click(object sender, EventArgs e)
        {

            this.InstallDotNet(GetSelected());
        }


        /// <summary>
        /// Everything queued is moved to a local list under the lock. The rows are then refreshed
        /// outside the lock, so producers enqueueing from worker threads are not blocked during
        /// RefreshDisplay.
        /// </summary>
        private void gridUpdatesTimer_Tick(object sender, EventArgs e)
        {
            List<SetupItemPropertyChangedEventArgs> gridRowsToUpdate = new List<SetupItemPropertyChangedEventArgs>();

            //Update grid rows
            lock (gridUpdatesQueue)
            {
                // An empty queue returns without stopping the timer; the timer stops only after a
                // non-empty drain while deploying is false.
                if (gridUpdatesQueue.Count == 0)
                    return;
                
                while (gridUpdatesQueue.Count > 0)
                {
                    var e1 = gridUpdatesQueue.Dequeue();
                    gridRowsToUpdate.Add(e1);
                }
                
                if (!deploying)
                    gridUpdatesTimer.Stop();
            }
               
            foreach (SetupItemPropertyChangedEventArgs localEvent in gridRowsToUpdate)
                {
                    localEvent.MachineItem.RefreshDisplay();
                }

        }

        /// <summary>
        /// Unbinds the grid but leaves data and its event subscriptions in place.
        /// </summary>
        public void ResetDataSource()
        {
            dgvTestRecords.DataSource = null;
        }


        /// <summary>
        /// Calls Abort on every bound item; does nothing when no collection is bound.
        /// </summary>
        public void AbortItems()
        {
            if(data!=null)
            {
                foreach (paMachineSetupItem item in data)
                    item.Abort();
            }
        }

        public void RemoveAllItems()
        {
            this.RemoveItems(data.ToArray());
        }
    }
}
