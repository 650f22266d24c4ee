namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	partial class ucFollwupExportTable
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
			this.cbxExecutables = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbxLogicalDisk = new System.Windows.Forms.CheckBox();
			this.cbxFsLogicalDisk = new System.Windows.Forms.CheckBox();
			this.cbxVdisks = new System.Windows.Forms.CheckBox();
			this.cbxDSH = new System.Windows.Forms.CheckBox();
			this.cbxDataStores = new System.Windows.Forms.CheckBox();
			this.cbxHosts = new System.Windows.Forms.CheckBox();
			this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
			this.txtLocation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxSessions = new System.Windows.Forms.CheckBox();
			this.cbxAccounts = new System.Windows.Forms.CheckBox();
			this.cbxComputers = new System.Windows.Forms.CheckBox();
			this.cbxProcesses = new System.Windows.Forms.CheckBox();
			this.cbxFolders = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.cbNetScalers = new System.Windows.Forms.CheckBox();
			this.cbLoadBalancers = new System.Windows.Forms.CheckBox();
			this.cbLBServiceGroups = new System.Windows.Forms.CheckBox();
			this.cbLBServices = new System.Windows.Forms.CheckBox();
			this.cbHDXSessions = new System.Windows.Forms.CheckBox();
			this.cbSTAs = new System.Windows.Forms.CheckBox();
			this.cbGateways = new System.Windows.Forms.CheckBox();
			this.cbNICs = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// cbxExecutables
			// 
			this.cbxExecutables.AutoSize = true;
			this.cbxExecutables.Location = new System.Drawing.Point(11, 194);
			this.cbxExecutables.Name = "cbxExecutables";
			this.cbxExecutables.Size = new System.Drawing.Size(83, 17);
			this.cbxExecutables.TabIndex = 6;
			this.cbxExecutables.Text = "Applications";
			this.cbxExecutables.UseVisualStyleBackColor = true;
			this.cbxExecutables.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.cbNICs);
			this.groupBox1.Controls.Add(this.cbGateways);
			this.groupBox1.Controls.Add(this.cbSTAs);
			this.groupBox1.Controls.Add(this.cbHDXSessions);
			this.groupBox1.Controls.Add(this.cbLBServices);
			this.groupBox1.Controls.Add(this.cbLBServiceGroups);
			this.groupBox1.Controls.Add(this.cbLoadBalancers);
			this.groupBox1.Controls.Add(this.cbNetScalers);
			this.groupBox1.Controls.Add(this.cbxLogicalDisk);
			this.groupBox1.Controls.Add(this.cbxFsLogicalDisk);
			this.groupBox1.Controls.Add(this.cbxVdisks);
			this.groupBox1.Controls.Add(this.cbxDSH);
			this.groupBox1.Controls.Add(this.cbxDataStores);
			this.groupBox1.Controls.Add(this.cbxHosts);
			this.groupBox1.Controls.Add(this.btnBrowse);
			this.groupBox1.Controls.Add(this.txtLocation);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.cbxExecutables);
			this.groupBox1.Controls.Add(this.cbxSessions);
			this.groupBox1.Controls.Add(this.cbxAccounts);
			this.groupBox1.Controls.Add(this.cbxComputers);
			this.groupBox1.Controls.Add(this.cbxProcesses);
			this.groupBox1.Controls.Add(this.cbxFolders);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(348, 310);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// cbxLogicalDisk
			// 
			this.cbxLogicalDisk.AutoSize = true;
			this.cbxLogicalDisk.Location = new System.Drawing.Point(114, 91);
			this.cbxLogicalDisk.Name = "cbxLogicalDisk";
			this.cbxLogicalDisk.Size = new System.Drawing.Size(89, 17);
			this.cbxLogicalDisk.TabIndex = 14;
			this.cbxLogicalDisk.Text = "Logical Disks";
			this.cbxLogicalDisk.UseVisualStyleBackColor = true;
			// 
			// cbxFsLogicalDisk
			// 
			this.cbxFsLogicalDisk.AutoSize = true;
			this.cbxFsLogicalDisk.Location = new System.Drawing.Point(256, 172);
			this.cbxFsLogicalDisk.Name = "cbxLogicalDisk";
			this.cbxFsLogicalDisk.Size = new System.Drawing.Size(89, 17);
			this.cbxFsLogicalDisk.TabIndex = 14;
			this.cbxFsLogicalDisk.Text = "FSLogix Disks";
			this.cbxFsLogicalDisk.UseVisualStyleBackColor = true;
			// 
			// cbxVdisks
			// 
			this.cbxVdisks.AutoSize = true;
			this.cbxVdisks.Location = new System.Drawing.Point(114, 131);
			this.cbxVdisks.Name = "cbxVdisks";
			this.cbxVdisks.Size = new System.Drawing.Size(84, 17);
			this.cbxVdisks.TabIndex = 13;
			this.cbxVdisks.Text = "Virtual Disks";
			this.cbxVdisks.UseVisualStyleBackColor = true;
			// 
			// cbxDSH
			// 
			this.cbxDSH.AutoSize = true;
			this.cbxDSH.Location = new System.Drawing.Point(114, 72);
			this.cbxDSH.Name = "cbxDSH";
			this.cbxDSH.Size = new System.Drawing.Size(122, 17);
			this.cbxDSH.TabIndex = 12;
			this.cbxDSH.Text = "Datastores on Hosts";
			this.cbxDSH.UseVisualStyleBackColor = true;
			// 
			// cbxDataStores
			// 
			this.cbxDataStores.AutoSize = true;
			this.cbxDataStores.Location = new System.Drawing.Point(114, 111);
			this.cbxDataStores.Name = "cbxDataStores";
			this.cbxDataStores.Size = new System.Drawing.Size(77, 17);
			this.cbxDataStores.TabIndex = 11;
			this.cbxDataStores.Text = "Datastores";
			this.cbxDataStores.UseVisualStyleBackColor = true;
			// 
			// cbxHosts
			// 
			this.cbxHosts.AutoSize = true;
			this.cbxHosts.Location = new System.Drawing.Point(11, 151);
			this.cbxHosts.Name = "cbxHosts";
			this.cbxHosts.Size = new System.Drawing.Size(53, 17);
			this.cbxHosts.TabIndex = 10;
			this.cbxHosts.Text = "Hosts";
			this.cbxHosts.UseVisualStyleBackColor = true;
			this.cbxHosts.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
			this.btnBrowse.Location = new System.Drawing.Point(292, 252);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(31, 20);
			this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnBrowse.TabIndex = 9;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtLocation
			// 
			this.txtLocation.Location = new System.Drawing.Point(77, 252);
			this.txtLocation.Name = "txtLocation";
			this.txtLocation.Size = new System.Drawing.Size(209, 20);
			this.txtLocation.TabIndex = 8;
			this.txtLocation.TextChanged += new System.EventHandler(this.txtLocation_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(20, 255);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(51, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "Location:";
			// 
			// cbxSessions
			// 
			this.cbxSessions.AutoSize = true;
			this.cbxSessions.Location = new System.Drawing.Point(11, 111);
			this.cbxSessions.Name = "cbxSessions";
			this.cbxSessions.Size = new System.Drawing.Size(68, 17);
			this.cbxSessions.TabIndex = 5;
			this.cbxSessions.Text = "Sessions";
			this.cbxSessions.UseVisualStyleBackColor = true;
			this.cbxSessions.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// cbxAccounts
			// 
			this.cbxAccounts.AutoSize = true;
			this.cbxAccounts.Location = new System.Drawing.Point(11, 172);
			this.cbxAccounts.Name = "cbxAccounts";
			this.cbxAccounts.Size = new System.Drawing.Size(71, 17);
			this.cbxAccounts.TabIndex = 4;
			this.cbxAccounts.Text = "Accounts";
			this.cbxAccounts.UseVisualStyleBackColor = true;
			this.cbxAccounts.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// cbxComputers
			// 
			this.cbxComputers.AutoSize = true;
			this.cbxComputers.Location = new System.Drawing.Point(11, 91);
			this.cbxComputers.Name = "cbxComputers";
			this.cbxComputers.Size = new System.Drawing.Size(76, 17);
			this.cbxComputers.TabIndex = 3;
			this.cbxComputers.Text = "Machines";
			this.cbxComputers.UseVisualStyleBackColor = true;
			this.cbxComputers.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// cbxProcesses
			// 
			this.cbxProcesses.AutoSize = true;
			this.cbxProcesses.Location = new System.Drawing.Point(11, 131);
			this.cbxProcesses.Name = "cbxProcesses";
			this.cbxProcesses.Size = new System.Drawing.Size(75, 17);
			this.cbxProcesses.TabIndex = 2;
			this.cbxProcesses.Text = "Processes";
			this.cbxProcesses.UseVisualStyleBackColor = true;
			this.cbxProcesses.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// cbxFolders
			// 
			this.cbxFolders.AutoSize = true;
			this.cbxFolders.Location = new System.Drawing.Point(11, 72);
			this.cbxFolders.Name = "cbxFolders";
			this.cbxFolders.Size = new System.Drawing.Size(60, 17);
			this.cbxFolders.TabIndex = 1;
			this.cbxFolders.Text = "Folders";
			this.cbxFolders.UseVisualStyleBackColor = true;
			this.cbxFolders.CheckedChanged += new System.EventHandler(this.cbxCheckChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(116, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select view/s to dump:";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// cbNetScalers
			// 
			this.cbNetScalers.AutoSize = true;
			this.cbNetScalers.Location = new System.Drawing.Point(114, 151);
			this.cbNetScalers.Name = "cbNetScalers";
			this.cbNetScalers.Size = new System.Drawing.Size(78, 17);
			this.cbNetScalers.TabIndex = 15;
			this.cbNetScalers.Text = "NetScalers";
			this.cbNetScalers.UseVisualStyleBackColor = true;
			// 
			// cbLoadBalancers
			// 
			this.cbLoadBalancers.AutoSize = true;
			this.cbLoadBalancers.Location = new System.Drawing.Point(114, 172);
			this.cbLoadBalancers.Name = "cbLoadBalancers";
			this.cbLoadBalancers.Size = new System.Drawing.Size(100, 17);
			this.cbLoadBalancers.TabIndex = 16;
			this.cbLoadBalancers.Text = "Load Balancers";
			this.cbLoadBalancers.UseVisualStyleBackColor = true;
			// 
			// cbLBServiceGroups
			// 
			this.cbLBServiceGroups.AutoSize = true;
			this.cbLBServiceGroups.Location = new System.Drawing.Point(114, 194);
			this.cbLBServiceGroups.Name = "cbLBServiceGroups";
			this.cbLBServiceGroups.Size = new System.Drawing.Size(115, 17);
			this.cbLBServiceGroups.TabIndex = 17;
			this.cbLBServiceGroups.Text = "LB Service Groups";
			this.cbLBServiceGroups.UseVisualStyleBackColor = true;
			// 
			// cbLBServices
			// 
			this.cbLBServices.AutoSize = true;
			this.cbLBServices.Location = new System.Drawing.Point(256, 72);
			this.cbLBServices.Name = "cbLBServices";
			this.cbLBServices.Size = new System.Drawing.Size(83, 17);
			this.cbLBServices.TabIndex = 18;
			this.cbLBServices.Text = "LB Services";
			this.cbLBServices.UseVisualStyleBackColor = true;
			// 
			// cbHDXSessions
			// 
			this.cbHDXSessions.AutoSize = true;
			this.cbHDXSessions.Location = new System.Drawing.Point(256, 91);
			this.cbHDXSessions.Name = "cbHDXSessions";
			this.cbHDXSessions.Size = new System.Drawing.Size(94, 17);
			this.cbHDXSessions.TabIndex = 19;
			this.cbHDXSessions.Text = "HDX Sessions";
			this.cbHDXSessions.UseVisualStyleBackColor = true;
			// 
			// cbSTAs
			// 
			this.cbSTAs.AutoSize = true;
			this.cbSTAs.Location = new System.Drawing.Point(256, 131);
			this.cbSTAs.Name = "cbSTAs";
			this.cbSTAs.Size = new System.Drawing.Size(52, 17);
			this.cbSTAs.TabIndex = 20;
			this.cbSTAs.Text = "STAs";
			this.cbSTAs.UseVisualStyleBackColor = true;
			// 
			// cbGateways
			// 
			this.cbGateways.AutoSize = true;
			this.cbGateways.Location = new System.Drawing.Point(256, 111);
			this.cbGateways.Name = "cbGateways";
			this.cbGateways.Size = new System.Drawing.Size(73, 17);
			this.cbGateways.TabIndex = 21;
			this.cbGateways.Text = "Gateways";
			this.cbGateways.UseVisualStyleBackColor = true;
			// 
			// cbNICs
			// 
			this.cbNICs.AutoSize = true;
			this.cbNICs.Location = new System.Drawing.Point(256, 151);
			this.cbNICs.Name = "cbNICs";
			this.cbNICs.Size = new System.Drawing.Size(49, 17);
			this.cbNICs.TabIndex = 22;
			this.cbNICs.Text = "NICs";
			this.cbNICs.UseVisualStyleBackColor = true;
			// 
			// ucFollwupExportTable
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.groupBox1);
			this.Name = "ucFollwupExportTable";
			this.Size = new System.Drawing.Size(360, 382);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.CheckBox cbxExecutables;
		private System.Windows.Forms.GroupBox groupBox1;
		private DevComponents.DotNetBar.ButtonX btnBrowse;
		private System.Windows.Forms.TextBox txtLocation;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbxSessions;
		private System.Windows.Forms.CheckBox cbxAccounts;
		private System.Windows.Forms.CheckBox cbxComputers;
		private System.Windows.Forms.CheckBox cbxProcesses;
		private System.Windows.Forms.CheckBox cbxFolders;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.CheckBox cbxHosts;
		private System.Windows.Forms.CheckBox cbxLogicalDisk;
		private System.Windows.Forms.CheckBox cbxFsLogicalDisk;
		private System.Windows.Forms.CheckBox cbxVdisks;
		private System.Windows.Forms.CheckBox cbxDSH;
		private System.Windows.Forms.CheckBox cbxDataStores;
		private System.Windows.Forms.CheckBox cbNICs;
		private System.Windows.Forms.CheckBox cbGateways;
		private System.Windows.Forms.CheckBox cbSTAs;
		private System.Windows.Forms.CheckBox cbHDXSessions;
		private System.Windows.Forms.CheckBox cbLBServices;
		private System.Windows.Forms.CheckBox cbLBServiceGroups;
		private System.Windows.Forms.CheckBox cbLoadBalancers;
		private System.Windows.Forms.CheckBox cbNetScalers;
	}
}
