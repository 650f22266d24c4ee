#pragma warning disable 1591

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
	partial class ucDistribute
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
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.cbxOverwrite = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.targetFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label11 = new DevComponents.DotNetBar.LabelX();
            this.txtSource = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButtonFile = new System.Windows.Forms.RadioButton();
            this.radioButtonGatherFolder = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxCopyOnlyNewer = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.numericUpDownBandwidth = new System.Windows.Forms.NumericUpDown();
            this.limitBandwidthCheckBox = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxIgnoreFailure = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ucSelectCreds1 = new CalnoRix.Controls.Credentials.ucSelectCreds();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBandwidth)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.btnBrowse.Location = new System.Drawing.Point(426, 34);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(21, 19);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.OnBrowseClick);
            this.btnBrowse.Leave += new System.EventHandler(this.OnBtnBrowseLeave);
            // 
            // cbxOverwrite
            // 
            this.cbxOverwrite.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.cbxOverwrite.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxOverwrite.FocusCuesEnabled = false;
            this.cbxOverwrite.Location = new System.Drawing.Point(73, 87);
            this.cbxOverwrite.Name = "cbxOverwrite";
            this.cbxOverwrite.Size = new System.Drawing.Size(76, 23);
            this.cbxOverwrite.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cbxOverwrite.TabIndex = 5;
            this.cbxOverwrite.Text = "Overwrite";
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 38);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(40, 15);
            this.labelX1.TabIndex = 52;
            this.labelX1.Text = "Source:";
            // 
            // targetFolder
            // 
            this.targetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.targetFolder.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.targetFolder.Border.Class = "TextBoxBorder";
            this.targetFolder.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.targetFolder.Enabled = false;
            this.targetFolder.ForeColor = System.Drawing.Color.Black;
            this.targetFolder.Location = new System.Drawing.Point(74, 62);
            this.targetFolder.MinimumSize = new System.Drawing.Size(0, 20);
            this.targetFolder.Name = "targetFolder";
            this.targetFolder.ReadOnly = true;
            this.targetFolder.Size = new System.Drawing.Size(336, 20);
            this.targetFolder.TabIndex = 4;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.label11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label11.Location = new System.Drawing.Point(10, 63);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(37, 15);
            this.label11.TabIndex = 50;
            this.label11.Text = "Target:";
            // 
            // txtSource
            // 
            this.txtSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSource.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtSource.Border.Class = "TextBoxBorder";
            this.txtSource.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSource.ForeColor = System.Drawing.Color.Black;
            this.txtSource.Location = new System.Drawing.Point(74, 34);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(336, 20);
            this.txtSource.TabIndex = 3;
            this.txtSource.TextChanged += new System.EventHandler(this.OnSrcTextChanged);
            this.txtSource.Leave += new System.EventHandler(this.OnSrcLeave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(7, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(34, 13);
            this.label5.TabIndex = 60;
            this.label5.Text = "Type:";
            // 
            // radioButtonFile
            // 
            this.radioButtonFile.AutoSize = true;
            this.radioButtonFile.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonFile.Checked = true;
            this.radioButtonFile.Location = new System.Drawing.Point(76, 10);
            this.radioButtonFile.Name = "radioButtonFile";
            this.radioButtonFile.Size = new System.Drawing.Size(88, 17);
            this.radioButtonFile.TabIndex = 0;
            this.radioButtonFile.TabStop = true;
            this.radioButtonFile.Text = "Distribute File";
            this.radioButtonFile.UseVisualStyleBackColor = false;
            this.radioButtonFile.CheckedChanged += new System.EventHandler(this.OnRadioButtonFileCheckedChanged);
            // 
            // radioButtonGatherFolder
            // 
            this.radioButtonGatherFolder.AutoSize = true;
            this.radioButtonGatherFolder.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonGatherFolder.Location = new System.Drawing.Point(172, 10);
            this.radioButtonGatherFolder.Name = "radioButtonGatherFolder";
            this.radioButtonGatherFolder.Size = new System.Drawing.Size(101, 17);
            this.radioButtonGatherFolder.TabIndex = 1;
            this.radioButtonGatherFolder.Text = "Distribute Folder";
            this.radioButtonGatherFolder.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(7, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 61;
            this.label1.Text = "Options:";
            // 
            // cbxCopyOnlyNewer
            // 
            this.cbxCopyOnlyNewer.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.cbxCopyOnlyNewer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxCopyOnlyNewer.FocusCuesEnabled = false;
            this.cbxCopyOnlyNewer.Location = new System.Drawing.Point(209, 87);
            this.cbxCopyOnlyNewer.Name = "cbxCopyOnlyNewer";
            this.cbxCopyOnlyNewer.Size = new System.Drawing.Size(198, 23);
            this.cbxCopyOnlyNewer.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cbxCopyOnlyNewer.TabIndex = 6;
            this.cbxCopyOnlyNewer.Text = "Overwrite only if source file is newer";
            this.cbxCopyOnlyNewer.CheckedChanged += new System.EventHandler(this.OnCbxCopyOnlyNewerCheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.numericUpDownBandwidth);
            this.panel1.Controls.Add(this.limitBandwidthCheckBox);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Location = new System.Drawing.Point(74, 116);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(229, 20);
            this.panel1.TabIndex = 7;
            // 
            // numericUpDownBandwidth
            // 
            this.numericUpDownBandwidth.Location = new System.Drawing.Point(120, 0);
            this.numericUpDownBandwidth.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownBandwidth.Name = "numericUpDownBandwidth";
            this.numericUpDownBandwidth.Size = new System.Drawing.Size(68, 20);
            this.numericUpDownBandwidth.TabIndex = 20;
            // 
            // limitBandwidthCheckBox
            // 
            this.limitBandwidthCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.limitBandwidthCheckBox.AutoSize = true;
            this.limitBandwidthCheckBox.Location = new System.Drawing.Point(2, 3);
            this.limitBandwidthCheckBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.limitBandwidthCheckBox.Name = "limitBandwidthCheckBox";
            this.limitBandwidthCheckBox.Size = new System.Drawing.Size(111, 17);
            this.limitBandwidthCheckBox.TabIndex = 0;
            this.limitBandwidthCheckBox.Text = "Limit bandwidth to";
            this.limitBandwidthCheckBox.UseVisualStyleBackColor = true;
            this.limitBandwidthCheckBox.CheckedChanged += new System.EventHandler(this.OnLimitBandwidthCheckBoxCheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(194, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 19;
            this.label6.Text = "KBps";
            // 
            // cbxIgnoreFailure
            // 
            this.cbxIgnoreFailure.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.cbxIgnoreFailure.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxIgnoreFailure.FocusCuesEnabled = false;
            this.cbxIgnoreFailure.Location = new System.Drawing.Point(309, 115);
            this.cbxIgnoreFailure.Name = "cbxIgnoreFailure";
            this.cbxIgnoreFailure.Size = new System.Drawing.Size(97, 23);
            this.cbxIgnoreFailure.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cbxIgnoreFailure.TabIndex = 62;
            this.cbxIgnoreFailure.Text = "Ignore Failures";
            // 
            // ucSelectCreds1
            // 
            this.ucSelectCreds1.AllowAddNew = false;
            this.ucSelectCreds1.AllowCurrentUser = false;
            this.ucSelectCreds1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucSelectCreds1.Location = new System.Drawing.Point(0, 160);
            this.ucSelectCreds1.Name = "ucSelectCreds1";
            this.ucSelectCreds1.Size = new System.Drawing.Size(461, 186);
            this.ucSelectCreds1.TabIndex = 63;
            // 
            // ucDistribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucSelectCreds1);
            this.Controls.Add(this.cbxIgnoreFailure);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cbxCopyOnlyNewer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.radioButtonFile);
            this.Controls.Add(this.radioButtonGatherFolder);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.cbxOverwrite);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.targetFolder);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.txtSource);
            this.Name = "ucDistribute";
            this.Size = new System.Drawing.Size(461, 346);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBandwidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevComponents.DotNetBar.ButtonX btnBrowse;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxOverwrite;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.TextBoxX targetFolder;
        private DevComponents.DotNetBar.LabelX label11;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSource;
        private System.Windows.Forms.RadioButton radioButtonFile;
        private System.Windows.Forms.RadioButton radioButtonGatherFolder;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxCopyOnlyNewer;
        protected System.Windows.Forms.Label label5;
        protected System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox limitBandwidthCheckBox;
        private System.Windows.Forms.Label label6;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxIgnoreFailure;
        private CalnoRix.Controls.Credentials.ucSelectCreds ucSelectCreds1;
        private System.Windows.Forms.NumericUpDown numericUpDownBandwidth;
	}
}

#pragma warning restore 1591
