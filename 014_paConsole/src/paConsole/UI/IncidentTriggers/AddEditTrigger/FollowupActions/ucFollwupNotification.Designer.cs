namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	partial class ucFollwupNotification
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.numericUpDownMaxResend = new System.Windows.Forms.NumericUpDown();
			this.lblTimes = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.lblUpTo = new System.Windows.Forms.Label();
			this.cbxTimeUnits = new System.Windows.Forms.ComboBox();
			this.numericUpDownResendValue = new System.Windows.Forms.NumericUpDown();
			this.cbxResend = new System.Windows.Forms.CheckBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_ucOrganizationUsersSelections1 = new ucOrganizationUsersSelections();
			this.ucScheduler1 = new paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxResend)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownResendValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.m_ucOrganizationUsersSelections1);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(473, 264);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			// 
			// numericUpDownMaxResend
			// 
			this.numericUpDownMaxResend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.numericUpDownMaxResend.Location = new System.Drawing.Point(104, 311);
			this.numericUpDownMaxResend.Name = "numericUpDownMaxResend";
			this.numericUpDownMaxResend.Size = new System.Drawing.Size(41, 20);
			this.numericUpDownMaxResend.TabIndex = 17;
			// 
			// lblTimes
			// 
			this.lblTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblTimes.AutoSize = true;
			this.lblTimes.Location = new System.Drawing.Point(151, 313);
			this.lblTimes.Name = "lblTimes";
			this.lblTimes.Size = new System.Drawing.Size(31, 13);
			this.lblTimes.TabIndex = 16;
			this.lblTimes.Text = "times";
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(0, 352);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(55, 13);
			this.label8.TabIndex = 18;
			this.label8.Text = "Schedule:";
			// 
			// lblUpTo
			// 
			this.lblUpTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblUpTo.AutoSize = true;
			this.lblUpTo.Location = new System.Drawing.Point(55, 313);
			this.lblUpTo.Name = "lblUpTo";
			this.lblUpTo.Size = new System.Drawing.Size(31, 13);
			this.lblUpTo.TabIndex = 15;
			this.lblUpTo.Text = "up to";
			// 
			// cbxTimeUnits
			// 
			this.cbxTimeUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxTimeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxTimeUnits.FormattingEnabled = true;
			this.cbxTimeUnits.Location = new System.Drawing.Point(151, 273);
			this.cbxTimeUnits.Name = "cbxTimeUnits";
			this.cbxTimeUnits.Size = new System.Drawing.Size(315, 21);
			this.cbxTimeUnits.TabIndex = 14;
			// 
			// numericUpDownResendValue
			// 
			this.numericUpDownResendValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.numericUpDownResendValue.Location = new System.Drawing.Point(104, 274);
			this.numericUpDownResendValue.Name = "numericUpDownResendValue";
			this.numericUpDownResendValue.Size = new System.Drawing.Size(41, 20);
			this.numericUpDownResendValue.TabIndex = 13;
			// 
			// cbxResend
			// 
			this.cbxResend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbxResend.AutoSize = true;
			this.cbxResend.Location = new System.Drawing.Point(3, 277);
			this.cbxResend.Name = "cbxResend";
			this.cbxResend.Size = new System.Drawing.Size(95, 17);
			this.cbxResend.TabIndex = 12;
			this.cbxResend.Text = "Re-send every";
			this.cbxResend.UseVisualStyleBackColor = true;
			this.cbxResend.CheckedChanged += new System.EventHandler(this.cbxResend_CheckedChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// m_ucOrganizationUsersSelections1
			// 
			this.m_ucOrganizationUsersSelections1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ucOrganizationUsersSelections1.Location = new System.Drawing.Point(3, 16);
			this.m_ucOrganizationUsersSelections1.MinimumSize = new System.Drawing.Size(362, 245);
			this.m_ucOrganizationUsersSelections1.Name = "ucOrganizationUsersSelections1";
			this.m_ucOrganizationUsersSelections1.Size = new System.Drawing.Size(467, 245);
			this.m_ucOrganizationUsersSelections1.TabIndex = 1;
			// 
			// ucScheduler1
			// 
			this.ucScheduler1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ucScheduler1.BackColor = System.Drawing.Color.White;
			this.ucScheduler1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ucScheduler1.FormattingEnabled = true;
			this.ucScheduler1.IncludeAddNew = false;
			this.ucScheduler1.IncludeAllDays = true;
			this.ucScheduler1.IncludeManage = false;
			this.ucScheduler1.IncludeWeekdays = true;
			this.ucScheduler1.IncludeWeekends = true;
			this.ucScheduler1.Location = new System.Drawing.Point(58, 344);
			this.ucScheduler1.Name = "ucScheduler1";
			this.ucScheduler1.Size = new System.Drawing.Size(408, 21);
			this.ucScheduler1.TabIndex = 19;
			// 
			// ucFollwupNotification
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.numericUpDownMaxResend);
			this.Controls.Add(this.lblTimes);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.lblUpTo);
			this.Controls.Add(this.cbxTimeUnits);
			this.Controls.Add(this.numericUpDownResendValue);
			this.Controls.Add(this.ucScheduler1);
			this.Controls.Add(this.cbxResend);
			this.Name = "ucFollwupNotification";
			this.Size = new System.Drawing.Size(485, 382);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxResend)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownResendValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.NumericUpDown numericUpDownMaxResend;
		private System.Windows.Forms.Label lblTimes;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label lblUpTo;
		private System.Windows.Forms.ComboBox cbxTimeUnits;
		private System.Windows.Forms.NumericUpDown numericUpDownResendValue;
		private paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler ucScheduler1;
		private System.Windows.Forms.CheckBox cbxResend;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private ucOrganizationUsersSelections m_ucOrganizationUsersSelections1;
	}
}
