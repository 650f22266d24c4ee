namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    partial class ucScheduleAndRate
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.scopeErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelXTO = new DevComponents.DotNetBar.LabelX();
            this.ucFoldersScope = new paConsole.UI.TreeViews.ucFoldersScopeTreeView();
            this.ucScheduleAndRate_Scheduler = new paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler();
            this._redesingedMachineExporerImages = new paConsole.UI.TreeViews.RepositoryTreeImages(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.scopeErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Scope";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 284);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Schedule";
            // 
            // scopeErrorProvider
            // 
            this.scopeErrorProvider.ContainerControl = this;
            // 
            // labelXTO
            // 
            this.labelXTO.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXTO.Location = new System.Drawing.Point(46, 9);
            this.labelXTO.Name = "labelXTO";
            this.labelXTO.Size = new System.Drawing.Size(15, 23);
            this.labelXTO.TabIndex = 6;
            // 
            // ucFoldersScope
            // 
            this.ucFoldersScope.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucFoldersScope.DoNotCheckStatusForImage = false;
            this.ucFoldersScope.Indent = 19;
            this.ucFoldersScope.ItemHeight = 20;
            this.ucFoldersScope.LabelEdit = true;
            this.ucFoldersScope.Location = new System.Drawing.Point(79, 12);
            this.ucFoldersScope.Margin = new System.Windows.Forms.Padding(2);
            this.ucFoldersScope.Name = "ucFoldersScope";
            this.ucFoldersScope.ShowNodeToolTips = true;
            this.ucFoldersScope.Size = new System.Drawing.Size(310, 245);
            this.ucFoldersScope.TabIndex = 5;
            // 
            // ucScheduleAndRate_Scheduler
            // 
            this.ucScheduleAndRate_Scheduler.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucScheduleAndRate_Scheduler.BackColor = System.Drawing.Color.White;
            this.ucScheduleAndRate_Scheduler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ucScheduleAndRate_Scheduler.FormattingEnabled = true;
            this.ucScheduleAndRate_Scheduler.IncludeAddNew = true;
            this.ucScheduleAndRate_Scheduler.IncludeAllDays = true;
            this.ucScheduleAndRate_Scheduler.IncludeManage = true;
            this.ucScheduleAndRate_Scheduler.IncludeWeekdays = true;
            this.ucScheduleAndRate_Scheduler.IncludeWeekends = true;
            this.ucScheduleAndRate_Scheduler.Location = new System.Drawing.Point(79, 284);
            this.ucScheduleAndRate_Scheduler.Name = "ucScheduler1";
            this.ucScheduleAndRate_Scheduler.Size = new System.Drawing.Size(310, 21);
            this.ucScheduleAndRate_Scheduler.TabIndex = 4;
            this.ucScheduleAndRate_Scheduler.SelectedIndexChanged += new System.EventHandler(this.ucScheduler1_SelectedIndexChanged);
            // 
            // ucScheduleAndRate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelXTO);
            this.Controls.Add(this.ucFoldersScope);
            this.Controls.Add(this.ucScheduleAndRate_Scheduler);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ucScheduleAndRate";
            this.Size = new System.Drawing.Size(410, 338);
            ((System.ComponentModel.ISupportInitialize)(this.scopeErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler ucScheduleAndRate_Scheduler;
        private paConsole.UI.TreeViews.ucFoldersScopeTreeView ucFoldersScope;
        private paConsole.UI.TreeViews.RepositoryTreeImages _redesingedMachineExporerImages;
        private System.Windows.Forms.ErrorProvider scopeErrorProvider;
        private DevComponents.DotNetBar.LabelX labelXTO;
    }
}
