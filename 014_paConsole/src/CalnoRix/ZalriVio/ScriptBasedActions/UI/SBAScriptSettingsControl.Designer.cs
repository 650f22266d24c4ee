namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
	partial class SBAScriptSettingsControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.btnImportScript = new DevComponents.DotNetBar.ButtonX();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this.labelX4 = new DevComponents.DotNetBar.LabelX();
			this.cmbScriptType = new System.Windows.Forms.ComboBox();
			this.cmbTimoutPolicy = new System.Windows.Forms.ComboBox();
			this.ckbDenyMultiple = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.ckbUseSdk = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.numTimout = new DevComponents.Editors.IntegerInput();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.scriptControl1 = new ScriptControl();
			((System.ComponentModel.ISupportInitialize)(this.numTimout)).BeginInit();
			this.SuspendLayout();
			// 
			// labelX1
			// 
			this.labelX1.AutoSize = true;
			this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX1.Location = new System.Drawing.Point(16, 15);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(34, 15);
			this.labelX1.TabIndex = 1;
			this.labelX1.Text = "Script:";
			// 
			// btnImportScript
			// 
			this.btnImportScript.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnImportScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImportScript.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnImportScript.Location = new System.Drawing.Point(406, 15);
			this.btnImportScript.Name = "btnImportScript";
			this.btnImportScript.Size = new System.Drawing.Size(97, 23);
			this.btnImportScript.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnImportScript.TabIndex = 2;
			this.btnImportScript.Text = "Import Script...";
			this.btnImportScript.Click += new System.EventHandler(this.btnImportScript_Click);
			// 
			// labelX2
			// 
			this.labelX2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelX2.AutoSize = true;
			this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX2.Location = new System.Drawing.Point(16, 291);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(61, 15);
			this.labelX2.TabIndex = 3;
			this.labelX2.Text = "Script Type:";
			// 
			// labelX3
			// 
			this.labelX3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelX3.AutoSize = true;
			this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX3.Location = new System.Drawing.Point(16, 318);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(148, 15);
			this.labelX3.TabIndex = 4;
			this.labelX3.Text = "Execution Timeout (seconds):";
			// 
			// labelX4
			// 
			this.labelX4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelX4.AutoSize = true;
			this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX4.Location = new System.Drawing.Point(16, 345);
			this.labelX4.Name = "labelX4";
			this.labelX4.Size = new System.Drawing.Size(127, 15);
			this.labelX4.TabIndex = 5;
			this.labelX4.Text = "When timeout is reached:";
			// 
			// cmbScriptType
			// 
			this.cmbScriptType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbScriptType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScriptType.FormattingEnabled = true;
			this.cmbScriptType.Location = new System.Drawing.Point(221, 285);
			this.cmbScriptType.Name = "cmbScriptType";
			this.cmbScriptType.Size = new System.Drawing.Size(282, 21);
			this.cmbScriptType.TabIndex = 6;
			this.cmbScriptType.SelectedIndexChanged += new System.EventHandler(this.cmbScriptType_SelectedIndexChanged);
			// 
			// cmbTimoutPolicy
			// 
			this.cmbTimoutPolicy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbTimoutPolicy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTimoutPolicy.FormattingEnabled = true;
			this.cmbTimoutPolicy.Location = new System.Drawing.Point(221, 339);
			this.cmbTimoutPolicy.Name = "cmbTimoutPolicy";
			this.cmbTimoutPolicy.Size = new System.Drawing.Size(282, 21);
			this.cmbTimoutPolicy.TabIndex = 7;
			// 
			// ckbDenyMultiple
			// 
			this.ckbDenyMultiple.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ckbDenyMultiple.AutoSize = true;
			this.ckbDenyMultiple.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ckbDenyMultiple.Location = new System.Drawing.Point(16, 372);
			this.ckbDenyMultiple.Name = "ckbDenyMultiple";
			this.ckbDenyMultiple.Size = new System.Drawing.Size(221, 15);
			this.ckbDenyMultiple.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.ckbDenyMultiple.TabIndex = 8;
			this.ckbDenyMultiple.Text = "Do not run if previous instance is running";
			// 
			// ckbUseSdk
			// 
			this.ckbUseSdk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ckbUseSdk.AutoSize = false;
			this.ckbUseSdk.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ckbUseSdk.Location = new System.Drawing.Point(276, 372);
			this.ckbUseSdk.Name = "ckbUseSdk";
			this.ckbUseSdk.Size = new System.Drawing.Size(227, 15);
			this.ckbUseSdk.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.ckbUseSdk.TabIndex = 9;
			this.ckbUseSdk.Text = "Execute script with .NET engine";
			this.ckbUseSdk.CheckedChanged += new System.EventHandler(this.ckbUseSdk_CheckedChanged);
			// 
			// numTimout
			// 
			this.numTimout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.numTimout.BackgroundStyle.Class = "DateTimeInputBackground";
			this.numTimout.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.numTimout.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
			this.numTimout.Location = new System.Drawing.Point(382, 315);
			this.numTimout.Name = "numTimout";
			this.numTimout.ShowUpDown = true;
			this.numTimout.Size = new System.Drawing.Size(121, 20);
			this.numTimout.TabIndex = 10;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Command Line|*.cmd;*.bat|PowerShell|*.ps1|VB Script|*.vbs";
			// 
			// scriptControl1
			// 
			this.scriptControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.scriptControl1.Location = new System.Drawing.Point(16, 44);
			this.scriptControl1.Name = "scriptControl1";
			this.scriptControl1.Script = "";
			this.scriptControl1.Size = new System.Drawing.Size(487, 226);
			this.scriptControl1.TabIndex = 0;
			// 
			// SBAScriptSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.numTimout);
			this.Controls.Add(this.ckbDenyMultiple);
			this.Controls.Add(this.ckbUseSdk);
			this.Controls.Add(this.cmbTimoutPolicy);
			this.Controls.Add(this.cmbScriptType);
			this.Controls.Add(this.labelX4);
			this.Controls.Add(this.labelX3);
			this.Controls.Add(this.labelX2);
			this.Controls.Add(this.btnImportScript);
			this.Controls.Add(this.labelX1);
			this.Controls.Add(this.scriptControl1);
			this.Name = "SBAScriptSettingsControl";
			this.Size = new System.Drawing.Size(518, 410);
			((System.ComponentModel.ISupportInitialize)(this.numTimout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private ScriptControl scriptControl1;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.ButtonX btnImportScript;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.LabelX labelX3;
		private DevComponents.DotNetBar.LabelX labelX4;
		private System.Windows.Forms.ComboBox cmbScriptType;
		private System.Windows.Forms.ComboBox cmbTimoutPolicy;
		private DevComponents.DotNetBar.Controls.CheckBoxX ckbDenyMultiple;
		private DevComponents.DotNetBar.Controls.CheckBoxX ckbUseSdk;
		private DevComponents.Editors.IntegerInput numTimout;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
	}
}
