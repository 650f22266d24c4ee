namespace paConsole.UI.Dialogs.GalriRa
{
	partial class ucAdvanceSettings
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel pnlTop;
		private ucAgentAdvancedSettings agentAdvancedSettings;
		private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
		private ucLabelHeader ucLabelHeader1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.ucLabelHeader1 = new ucLabelHeader();
			this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
			this.agentAdvancedSettings = new ucAgentAdvancedSettings();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
			this.pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 71, 91);
			this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlTop.Controls.Add(this.ucLabelHeader1);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(865, 87);
			this.pnlTop.TabIndex = 19;
			// 
			// ucLabelHeader1
			// 
			this.ucLabelHeader1.Description = "The following settings determine the number of resources consumed by the monitor service.\r\nIt is recommended to consult ZalriVio Support before modifying these settings";
			this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
			this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucLabelHeader1.Header = "Advanced Settings";
			this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
			this.ucLabelHeader1.Name = "ucLabelHeader1";
			this.ucLabelHeader1.Size = new System.Drawing.Size(863, 85);
			this.ucLabelHeader1.TabIndex = 2;
			// 
			// agentAdvancedSettings
			// 
			this.agentAdvancedSettings.BackColor = System.Drawing.Color.White;
			this.agentAdvancedSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.agentAdvancedSettings, DevComponents.DotNetBar.eAmbientSettings.None);
			this.agentAdvancedSettings.Location = new System.Drawing.Point(0, 87);
			this.agentAdvancedSettings.Name = "ucAgentAdvancedSettings1";
			this.agentAdvancedSettings.Size = new System.Drawing.Size(865, 367);
			this.agentAdvancedSettings.TabIndex = 20;
			this.agentAdvancedSettings.ChangesOccurredEvent += new System.EventHandler(this.agentAdvanceSettings_ChangesOccurrEvent);
			// 
			// ucAdvanceSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.agentAdvancedSettings);
			this.Controls.Add(this.pnlTop);
			this.Name = "ucAdvanceSettings";
			this.Size = new System.Drawing.Size(865, 454);
			this.pnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
