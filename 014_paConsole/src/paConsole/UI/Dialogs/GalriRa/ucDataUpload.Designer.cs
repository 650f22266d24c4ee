namespace paConsole.UI.Dialogs.GalriRa
{
    partial class ucDataUpload
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.m_oStyleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.gpIncidents = new System.Windows.Forms.GroupBox();
            this.cbxIncidents = new System.Windows.Forms.CheckBox();
            this.gpDataUpload = new System.Windows.Forms.GroupBox();
            this.gpStatistics = new System.Windows.Forms.GroupBox();
            this.txtMaximunDaily = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtAvarageDaily = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.gpSchedule = new System.Windows.Forms.GroupBox();
            this.ucScheduler1 = new paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler();
            this.label4 = new System.Windows.Forms.Label();
            this.gpBandwidth = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.rbLimit = new System.Windows.Forms.RadioButton();
            this.rbUnlimited = new System.Windows.Forms.RadioButton();
            this.cbxDataCollection = new System.Windows.Forms.CheckBox();
            this.cbxStreamingDataCollection = new System.Windows.Forms.CheckBox();
            this.gpStreamingDataUpload = new System.Windows.Forms.GroupBox();
            this.gpWebUi = new System.Windows.Forms.GroupBox();
            this.ckbWebUiEnable = new System.Windows.Forms.CheckBox();
            this.pnlTop.SuspendLayout();
            this.gpIncidents.SuspendLayout();
            this.gpDataUpload.SuspendLayout();
            this.gpStatistics.SuspendLayout();
            this.gpSchedule.SuspendLayout();
            this.gpBandwidth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.gpStreamingDataUpload.SuspendLayout();
            this.gpWebUi.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oStyleManagerAmbient.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1029, 131);
            this.pnlTop.TabIndex = 31;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Configure how data is uploaded to ZalriVio Insights historical reporting and So" +
    "lVE real-time web application.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Data Upload Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(1027, 129);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // gpIncidents
            // 
            this.gpIncidents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpIncidents.Controls.Add(this.cbxIncidents);
            this.gpIncidents.Location = new System.Drawing.Point(4, 142);
            this.gpIncidents.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpIncidents.Name = "gpIncidents";
            this.gpIncidents.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpIncidents.Size = new System.Drawing.Size(1020, 78);
            this.gpIncidents.TabIndex = 32;
            this.gpIncidents.TabStop = false;
            this.gpIncidents.Text = "Incidents Reporting";
            // 
            // cbxIncidents
            // 
            this.cbxIncidents.AutoSize = true;
            this.cbxIncidents.Location = new System.Drawing.Point(10, 31);
            this.cbxIncidents.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxIncidents.Name = "cbxIncidents";
            this.cbxIncidents.Size = new System.Drawing.Size(589, 24);
            this.cbxIncidents.TabIndex = 0;
            this.cbxIncidents.Text = "Report incidents to the database for alerting and analysis in the Incidents pane";
            this.cbxIncidents.UseVisualStyleBackColor = true;
            this.cbxIncidents.CheckedChanged += new System.EventHandler(this.OnIncidentSwitchChanged);
            // 
            // gpDataUpload
            // 
            this.gpDataUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDataUpload.Controls.Add(this.gpStatistics);
            this.gpDataUpload.Controls.Add(this.gpSchedule);
            this.gpDataUpload.Controls.Add(this.gpBandwidth);
            this.gpDataUpload.Controls.Add(this.cbxDataCollection);
            this.gpDataUpload.Location = new System.Drawing.Point(4, 307);
            this.gpDataUpload.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpDataUpload.Name = "gpDataUpload";
            this.gpDataUpload.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpDataUpload.Size = new System.Drawing.Size(1020, 370);
            this.gpDataUpload.TabIndex = 33;
            this.gpDataUpload.TabStop = false;
            this.gpDataUpload.Text = "Data Upload for VDI && DaaS Reports";
            this.gpDataUpload.Visible = false;
            // 
            // gpStatistics
            // 
            this.gpStatistics.Controls.Add(this.txtMaximunDaily);
            this.gpStatistics.Controls.Add(this.txtAvarageDaily);
            this.gpStatistics.Controls.Add(this.label3);
            this.gpStatistics.Controls.Add(this.label2);
            this.gpStatistics.Location = new System.Drawing.Point(519, 66);
            this.gpStatistics.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpStatistics.Name = "gpStatistics";
            this.gpStatistics.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpStatistics.Size = new System.Drawing.Size(492, 134);
            this.gpStatistics.TabIndex = 3;
            this.gpStatistics.TabStop = false;
            this.gpStatistics.Text = "Daily upload statistics";
            // 
            // txtMaximunDaily
            // 
            this.txtMaximunDaily.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMaximunDaily.Border.Class = "TextBoxBorder";
            this.txtMaximunDaily.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaximunDaily.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaximunDaily.ForeColor = System.Drawing.Color.Black;
            this.txtMaximunDaily.Location = new System.Drawing.Point(261, 88);
            this.txtMaximunDaily.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtMaximunDaily.Name = "txtMaximunDaily";
            this.txtMaximunDaily.PreventEnterBeep = true;
            this.txtMaximunDaily.ReadOnly = true;
            this.txtMaximunDaily.Size = new System.Drawing.Size(150, 26);
            this.txtMaximunDaily.TabIndex = 3;
            this.txtMaximunDaily.Enter += new System.EventHandler(this.OnStatisticsEnter);
            // 
            // txtAvarageDaily
            // 
            this.txtAvarageDaily.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtAvarageDaily.Border.Class = "TextBoxBorder";
            this.txtAvarageDaily.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAvarageDaily.DisabledBackColor = System.Drawing.Color.White;
            this.txtAvarageDaily.ForeColor = System.Drawing.Color.Black;
            this.txtAvarageDaily.Location = new System.Drawing.Point(261, 46);
            this.txtAvarageDaily.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtAvarageDaily.Name = "txtAvarageDaily";
            this.txtAvarageDaily.PreventEnterBeep = true;
            this.txtAvarageDaily.ReadOnly = true;
            this.txtAvarageDaily.Size = new System.Drawing.Size(150, 26);
            this.txtAvarageDaily.TabIndex = 2;
            this.txtAvarageDaily.Enter += new System.EventHandler(this.OnStatisticsAvarageEnter);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(30, 94);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(203, 20);
            this.label3.TabIndex = 1;
            this.label3.Text = "Maximum daily upload size: ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(30, 52);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(195, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "Average daily upload size: ";
            // 
            // gpSchedule
            // 
            this.gpSchedule.Controls.Add(this.ucScheduler1);
            this.gpSchedule.Controls.Add(this.label4);
            this.gpSchedule.Location = new System.Drawing.Point(9, 211);
            this.gpSchedule.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpSchedule.Name = "gpSchedule";
            this.gpSchedule.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpSchedule.Size = new System.Drawing.Size(1002, 143);
            this.gpSchedule.TabIndex = 3;
            this.gpSchedule.TabStop = false;
            this.gpSchedule.Text = "Upload schedule";
            // 
            // ucScheduler1
            // 
            this.ucScheduler1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucScheduler1.BackColor = System.Drawing.Color.White;
            this.ucScheduler1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ucScheduler1.FormattingEnabled = true;
            this.ucScheduler1.IncludeAddNew = true;
            this.ucScheduler1.IncludeAllDays = true;
            this.ucScheduler1.IncludeManage = true;
            this.ucScheduler1.IncludeWeekdays = true;
            this.ucScheduler1.IncludeWeekends = true;
            this.ucScheduler1.Location = new System.Drawing.Point(18, 97);
            this.ucScheduler1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucScheduler1.Name = "ucScheduler1";
            this.ucScheduler1.Size = new System.Drawing.Size(320, 28);
            this.ucScheduler1.TabIndex = 5;
            this.ucScheduler1.SelectedIndexChanged += new System.EventHandler(this.OnScheduleChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 40);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(355, 20);
            this.label4.TabIndex = 2;
            this.label4.Text = "Upload data according to the following schedule: ";
            // 
            // gpBandwidth
            // 
            this.gpBandwidth.Controls.Add(this.label1);
            this.gpBandwidth.Controls.Add(this.numericUpDown1);
            this.gpBandwidth.Controls.Add(this.rbLimit);
            this.gpBandwidth.Controls.Add(this.rbUnlimited);
            this.gpBandwidth.Location = new System.Drawing.Point(10, 66);
            this.gpBandwidth.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpBandwidth.Name = "gpBandwidth";
            this.gpBandwidth.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpBandwidth.Size = new System.Drawing.Size(500, 134);
            this.gpBandwidth.TabIndex = 2;
            this.gpBandwidth.TabStop = false;
            this.gpBandwidth.Text = "Upload bandwidth limit ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(276, 91);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = "KB/s";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Enabled = false;
            this.numericUpDown1.Location = new System.Drawing.Point(149, 88);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 26);
            this.numericUpDown1.TabIndex = 4;
            this.numericUpDown1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.OnControlChanged);
            // 
            // rbLimit
            // 
            this.rbLimit.AutoSize = true;
            this.rbLimit.Location = new System.Drawing.Point(44, 88);
            this.rbLimit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rbLimit.Name = "rbLimit";
            this.rbLimit.Size = new System.Drawing.Size(111, 24);
            this.rbLimit.TabIndex = 1;
            this.rbLimit.Text = "Limited to: ";
            this.rbLimit.UseVisualStyleBackColor = true;
            // 
            // rbUnlimited
            // 
            this.rbUnlimited.AutoSize = true;
            this.rbUnlimited.Checked = true;
            this.rbUnlimited.Location = new System.Drawing.Point(44, 52);
            this.rbUnlimited.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rbUnlimited.Name = "rbUnlimited";
            this.rbUnlimited.Size = new System.Drawing.Size(100, 24);
            this.rbUnlimited.TabIndex = 0;
            this.rbUnlimited.TabStop = true;
            this.rbUnlimited.Text = "Unlimited";
            this.rbUnlimited.UseVisualStyleBackColor = true;
            this.rbUnlimited.CheckedChanged += new System.EventHandler(this.OnLimitCheckedChanged);
            // 
            // cbxDataCollection
            // 
            this.cbxDataCollection.AutoSize = true;
            this.cbxDataCollection.Location = new System.Drawing.Point(10, 29);
            this.cbxDataCollection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxDataCollection.Name = "cbxDataCollection";
            this.cbxDataCollection.Size = new System.Drawing.Size(430, 24);
            this.cbxDataCollection.TabIndex = 1;
            this.cbxDataCollection.Text = "Upload data for historical VDI && DaaS reports (old pipe)";
            this.cbxDataCollection.UseVisualStyleBackColor = true;
            this.cbxDataCollection.CheckedChanged += new System.EventHandler(this.OnDataUploadCheckedChanged);
            // 
            // cbxStreamingDataCollection
            // 
            this.cbxStreamingDataCollection.AutoSize = true;
            this.cbxStreamingDataCollection.Location = new System.Drawing.Point(10, 29);
            this.cbxStreamingDataCollection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxStreamingDataCollection.Name = "cbxStreamingDataCollection";
            this.cbxStreamingDataCollection.Size = new System.Drawing.Size(430, 24);
            this.cbxStreamingDataCollection.TabIndex = 1;
            this.cbxStreamingDataCollection.Text = "Enable data upload for Streaming reports";
            this.cbxStreamingDataCollection.UseVisualStyleBackColor = true;
            this.cbxStreamingDataCollection.CheckedChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // gpStreamingDataUpload
            // 
            this.gpStreamingDataUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpStreamingDataUpload.Controls.Add(this.cbxStreamingDataCollection);
            this.gpStreamingDataUpload.Location = new System.Drawing.Point(4, 229);
            this.gpStreamingDataUpload.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpStreamingDataUpload.Name = "gpStreamingDataUpload";
            this.gpStreamingDataUpload.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpStreamingDataUpload.Size = new System.Drawing.Size(1020, 78);
            this.gpStreamingDataUpload.TabIndex = 33;
            this.gpStreamingDataUpload.TabStop = false;
            this.gpStreamingDataUpload.Text = "Data Upload for Streaming Reports";
            this.gpStreamingDataUpload.Visible = true;
            // 
            // gpWebUi
            // 
            this.gpWebUi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpWebUi.Controls.Add(this.ckbWebUiEnable);
            this.gpWebUi.Location = new System.Drawing.Point(4, 687);
            this.gpWebUi.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpWebUi.Name = "gpWebUi";
            this.gpWebUi.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gpWebUi.Size = new System.Drawing.Size(1020, 78);
            this.gpWebUi.TabIndex = 33;
            this.gpWebUi.TabStop = false;
            this.gpWebUi.Text = "DEX VDI";
            // 
            // ckbWebUiEnable
            // 
            this.ckbWebUiEnable.AutoSize = true;
            this.ckbWebUiEnable.Location = new System.Drawing.Point(10, 31);
            this.ckbWebUiEnable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ckbWebUiEnable.Name = "ckbWebUiEnable";
            this.ckbWebUiEnable.Size = new System.Drawing.Size(492, 24);
            this.ckbWebUiEnable.TabIndex = 0;
            this.ckbWebUiEnable.Text = "Enable real-time data stream for display in DEX VDI web application";
            this.ckbWebUiEnable.UseVisualStyleBackColor = true;
            this.ckbWebUiEnable.CheckedChanged += new System.EventHandler(this.OnWebUiCheckedChanged);
            // 
            // ucDataUpload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gpWebUi);
            this.Controls.Add(this.gpStreamingDataUpload);
            this.Controls.Add(this.gpDataUpload);
            this.Controls.Add(this.gpIncidents);
            this.Controls.Add(this.pnlTop);
            this.m_oStyleManagerAmbient.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucDataUpload";
            this.Size = new System.Drawing.Size(1029, 697);
            this.pnlTop.ResumeLayout(false);
            this.gpIncidents.ResumeLayout(false);
            this.gpIncidents.PerformLayout();
            this.gpDataUpload.ResumeLayout(false);
            this.gpDataUpload.PerformLayout();
            this.gpStatistics.ResumeLayout(false);
            this.gpStatistics.PerformLayout();
            this.gpSchedule.ResumeLayout(false);
            this.gpSchedule.PerformLayout();
            this.gpBandwidth.ResumeLayout(false);
            this.gpBandwidth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.gpStreamingDataUpload.ResumeLayout(false);
            this.gpStreamingDataUpload.PerformLayout();
            this.gpWebUi.ResumeLayout(false);
            this.gpWebUi.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.StyleManagerAmbient m_oStyleManagerAmbient;
        private System.Windows.Forms.GroupBox gpIncidents;
        private System.Windows.Forms.CheckBox cbxIncidents;
        private System.Windows.Forms.GroupBox gpDataUpload;
        private System.Windows.Forms.GroupBox gpStatistics;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaximunDaily;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAvarageDaily;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gpSchedule;
        private IncidentTriggers.IncidentsTriggersScheduler.ucScheduler ucScheduler1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gpBandwidth;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.RadioButton rbLimit;
        private System.Windows.Forms.RadioButton rbUnlimited;
        private System.Windows.Forms.CheckBox cbxDataCollection;
        private System.Windows.Forms.CheckBox cbxStreamingDataCollection;
        private ucLabelHeader ucLabelHeader1;
        private System.Windows.Forms.GroupBox gpStreamingDataUpload;
        private System.Windows.Forms.GroupBox gpWebUi;
        private System.Windows.Forms.CheckBox ckbWebUiEnable;

    }
}
