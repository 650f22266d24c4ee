namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	partial class ucFollwupSnapshot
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
			this.cbxEventLog = new System.Windows.Forms.CheckBox();
			this.cbxExecutables = new System.Windows.Forms.CheckBox();
			this.cbxSessions = new System.Windows.Forms.CheckBox();
			this.cbxAccounts = new System.Windows.Forms.CheckBox();
			this.cbxComputers = new System.Windows.Forms.CheckBox();
			this.cbxProcesses = new System.Windows.Forms.CheckBox();
			this.cbxFolders = new System.Windows.Forms.CheckBox();
			this.lbError = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.cbxEventLog);
			this.groupBox1.Controls.Add(this.cbxExecutables);
			this.groupBox1.Controls.Add(this.cbxSessions);
			this.groupBox1.Controls.Add(this.cbxAccounts);
			this.groupBox1.Controls.Add(this.cbxComputers);
			this.groupBox1.Controls.Add(this.cbxProcesses);
			this.groupBox1.Controls.Add(this.cbxFolders);
			this.groupBox1.Controls.Add(this.lbError);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(348, 310);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// cbxEventLog
			// 
			this.cbxEventLog.AutoSize = true;
			this.cbxEventLog.Location = new System.Drawing.Point(23, 167);
			this.cbxEventLog.Name = "cbxEventLog";
			this.cbxEventLog.Size = new System.Drawing.Size(180, 17);
			this.cbxEventLog.TabIndex = 7;
			this.cbxEventLog.Text = "Include recent Event Log entries";
			this.cbxEventLog.UseVisualStyleBackColor = true;
			this.cbxEventLog.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxExecutables
			// 
			this.cbxExecutables.AutoSize = true;
			this.cbxExecutables.Location = new System.Drawing.Point(215, 117);
			this.cbxExecutables.Name = "cbxExecutables";
			this.cbxExecutables.Size = new System.Drawing.Size(84, 17);
			this.cbxExecutables.TabIndex = 6;
			this.cbxExecutables.Text = "Applications";
			this.cbxExecutables.UseVisualStyleBackColor = true;
			this.cbxExecutables.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxSessions
			// 
			this.cbxSessions.AutoSize = true;
			this.cbxSessions.Location = new System.Drawing.Point(42, 117);
			this.cbxSessions.Name = "cbxSessions";
			this.cbxSessions.Size = new System.Drawing.Size(68, 17);
			this.cbxSessions.TabIndex = 5;
			this.cbxSessions.Text = "Sessions";
			this.cbxSessions.UseVisualStyleBackColor = true;
			this.cbxSessions.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxAccounts
			// 
			this.cbxAccounts.AutoSize = true;
			this.cbxAccounts.Location = new System.Drawing.Point(215, 94);
			this.cbxAccounts.Name = "cbxAccounts";
			this.cbxAccounts.Size = new System.Drawing.Size(71, 17);
			this.cbxAccounts.TabIndex = 4;
			this.cbxAccounts.Text = "Accounts";
			this.cbxAccounts.UseVisualStyleBackColor = true;
			this.cbxAccounts.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxComputers
			// 
			this.cbxComputers.AutoSize = true;
			this.cbxComputers.Location = new System.Drawing.Point(42, 94);
			this.cbxComputers.Name = "cbxComputers";
			this.cbxComputers.Size = new System.Drawing.Size(76, 17);
			this.cbxComputers.TabIndex = 3;
			this.cbxComputers.Text = "Machines";
			this.cbxComputers.UseVisualStyleBackColor = true;
			this.cbxComputers.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxProcesses
			// 
			this.cbxProcesses.AutoSize = true;
			this.cbxProcesses.Location = new System.Drawing.Point(215, 71);
			this.cbxProcesses.Name = "cbxProcesses";
			this.cbxProcesses.Size = new System.Drawing.Size(75, 17);
			this.cbxProcesses.TabIndex = 2;
			this.cbxProcesses.Text = "Processes";
			this.cbxProcesses.UseVisualStyleBackColor = true;
			this.cbxProcesses.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// cbxFolders
			// 
			this.cbxFolders.AutoSize = true;
			this.cbxFolders.Location = new System.Drawing.Point(42, 71);
			this.cbxFolders.Name = "cbxFolders";
			this.cbxFolders.Size = new System.Drawing.Size(60, 17);
			this.cbxFolders.TabIndex = 1;
			this.cbxFolders.Text = "Folders";
			this.cbxFolders.UseVisualStyleBackColor = true;
			this.cbxFolders.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// lbError
			// 
			this.lbError.AutoSize = true;
			this.lbError.Location = new System.Drawing.Point(20, 27);
			this.lbError.Name = "label1";
			this.lbError.Size = new System.Drawing.Size(112, 13);
			this.lbError.TabIndex = 0;
			this.lbError.Text = "Optinal data to record:";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// ucFollwupSnapshot
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.groupBox1);
			this.Name = "ucFollwupSnapshot";
			this.Size = new System.Drawing.Size(360, 382);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox cbxEventLog;
		private System.Windows.Forms.CheckBox cbxExecutables;
		private System.Windows.Forms.CheckBox cbxSessions;
		private System.Windows.Forms.CheckBox cbxAccounts;
		private System.Windows.Forms.CheckBox cbxComputers;
		private System.Windows.Forms.CheckBox cbxProcesses;
		private System.Windows.Forms.CheckBox cbxFolders;
		private System.Windows.Forms.Label lbError;
		private System.Windows.Forms.ErrorProvider errorProvider1;
	}
}
