namespace paConsole.UI.IncidentTriggers.ScheduledTriggersUI
{
    partial class ucScheduleTrigger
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
            this.recordTypeLbl = new System.Windows.Forms.Label();
            this.cbxRecordType = new System.Windows.Forms.ComboBox();
            this.startLbl = new System.Windows.Forms.Label();
            this.startTimePicker = new System.Windows.Forms.DateTimePicker();
            this.scheduleLbl = new System.Windows.Forms.Label();
            this.cbxScheduleType = new System.Windows.Forms.ComboBox();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.pbInfo1 = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbInfo1)).BeginInit();
            this.SuspendLayout();
            // 
            // recordTypeLbl
            // 
            this.recordTypeLbl.AutoSize = true;
            this.recordTypeLbl.Location = new System.Drawing.Point(10, 36);
            this.recordTypeLbl.Name = "recordTypeLbl";
            this.recordTypeLbl.Size = new System.Drawing.Size(69, 13);
            this.recordTypeLbl.TabIndex = 2;
            this.recordTypeLbl.Text = "Record Type";
            // 
            // cbxRecordType
            // 
            this.cbxRecordType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxRecordType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRecordType.FormattingEnabled = true;
            this.cbxRecordType.Location = new System.Drawing.Point(99, 33);
            this.cbxRecordType.Name = "cbxRecordType";
            this.cbxRecordType.Size = new System.Drawing.Size(157, 21);
            this.cbxRecordType.TabIndex = 3;
            this.cbxRecordType.SelectedIndexChanged += new System.EventHandler(this.cbxRecordType_SelectedIndexChanged);
            // 
            // startLbl
            // 
            this.startLbl.AutoSize = true;
            this.startLbl.Location = new System.Drawing.Point(10, 116);
            this.startLbl.Name = "startLbl";
            this.startLbl.Size = new System.Drawing.Size(29, 13);
            this.startLbl.TabIndex = 4;
            this.startLbl.Text = "Start";
            // 
            // startTimePicker
            // 
            this.startTimePicker.CustomFormat = "dd/MM/yyyy HH:mm";
            this.startTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startTimePicker.Location = new System.Drawing.Point(99, 110);
            this.startTimePicker.Margin = new System.Windows.Forms.Padding(1);
            this.startTimePicker.MinDate = new System.DateTime(2021, 1, 5, 0, 0, 0, 0);
            this.startTimePicker.Name = "startTimePicker";
            this.startTimePicker.Size = new System.Drawing.Size(147, 20);
            this.startTimePicker.TabIndex = 5;
            this.startTimePicker.ValueChanged += new System.EventHandler(this.startTimePicker_ValueChanged);
            // 
            // scheduleLbl
            // 
            this.scheduleLbl.AutoSize = true;
            this.scheduleLbl.Location = new System.Drawing.Point(10, 73);
            this.scheduleLbl.Name = "scheduleLbl";
            this.scheduleLbl.Size = new System.Drawing.Size(52, 13);
            this.scheduleLbl.TabIndex = 6;
            this.scheduleLbl.Text = "Schedule";
            // 
            // cbxScheduleType
            // 
            this.cbxScheduleType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxScheduleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxScheduleType.FormattingEnabled = true;
            this.cbxScheduleType.Location = new System.Drawing.Point(99, 70);
            this.cbxScheduleType.Name = "cbxScheduleType";
            this.cbxScheduleType.Size = new System.Drawing.Size(157, 21);
            this.cbxScheduleType.TabIndex = 7;
            this.cbxScheduleType.SelectionChangeCommitted += new System.EventHandler(this.cbxScheduleType_SelectionChangeCommitted);
            // 
            // mainPanel
            // 
            this.mainPanel.Location = new System.Drawing.Point(3, 138);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(376, 105);
            this.mainPanel.TabIndex = 8;
            // 
            // pbInfo1
            // 
            this.pbInfo1.Image = global::paConsole.UI.Properties.Resources.info;
            this.pbInfo1.Location = new System.Drawing.Point(289, 35);
            this.pbInfo1.Name = "pbInfo1";
            this.pbInfo1.Size = new System.Drawing.Size(19, 19);
            this.pbInfo1.TabIndex = 17;
            this.pbInfo1.TabStop = false;
            this.pbInfo1.Visible = false;
            // 
            // ucScheduleTrigger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pbInfo1);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.cbxScheduleType);
            this.Controls.Add(this.scheduleLbl);
            this.Controls.Add(this.startTimePicker);
            this.Controls.Add(this.startLbl);
            this.Controls.Add(this.recordTypeLbl);
            this.Controls.Add(this.cbxRecordType);
            this.Name = "ucScheduleTrigger";
            this.Size = new System.Drawing.Size(376, 245);
            ((System.ComponentModel.ISupportInitialize)(this.pbInfo1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label recordTypeLbl;
        private System.Windows.Forms.ComboBox cbxRecordType;
        private System.Windows.Forms.Label startLbl;
        private System.Windows.Forms.DateTimePicker startTimePicker;
        private System.Windows.Forms.Label scheduleLbl;
        private System.Windows.Forms.ComboBox cbxScheduleType;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.PictureBox pbInfo1;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
