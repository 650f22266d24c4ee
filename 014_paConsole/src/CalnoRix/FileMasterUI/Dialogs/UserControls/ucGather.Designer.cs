namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    partial class ucGather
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
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.SourcePath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.label11 = new DevComponents.DotNetBar.LabelX();
            this.targetFolder = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.checkBoxX3 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.limitBandwidthCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxX1 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ucSelectCreds = new CalnoRix.Controls.Credentials.ucSelectCreds();
            this.numericUpDownBandwidth = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBandwidth)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 63);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(36, 15);
            this.labelX1.TabIndex = 51;
            this.labelX1.Text = "Action:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 15);
            this.label2.TabIndex = 48;
            this.label2.Text = "From:";
            // 
            // SourcePath
            // 
            this.SourcePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SourcePath.Border.Class = "TextBoxBorder";
            this.SourcePath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.SourcePath.Enabled = false;
            this.SourcePath.Location = new System.Drawing.Point(75, 10);
            this.SourcePath.Name = "SourcePath";
            this.SourcePath.ReadOnly = true;
            this.SourcePath.Size = new System.Drawing.Size(336, 20);
            this.SourcePath.TabIndex = 5;
            this.SourcePath.TextChanged += new System.EventHandler(this.sourcePath_TextChanged);
            // 
            // checkBoxX2
            // 
            this.checkBoxX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX2.FocusCuesEnabled = false;
            this.checkBoxX2.Location = new System.Drawing.Point(72, 63);
            this.checkBoxX2.Name = "cbxOverwrite";
            this.checkBoxX2.Size = new System.Drawing.Size(100, 23);
            this.checkBoxX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxX2.TabIndex = 2;
            this.checkBoxX2.Text = "Overwrite";
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowse.Location = new System.Drawing.Point(426, 37);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(21, 19);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowse.TabIndex = 0;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.btnBrowse.Leave += new System.EventHandler(this.btnBrowse_Leave);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label11.Location = new System.Drawing.Point(10, 39);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(18, 15);
            this.label11.TabIndex = 46;
            this.label11.Text = "To:";
            // 
            // targetFolder
            // 
            this.targetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.targetFolder.Border.Class = "TextBoxBorder";
            this.targetFolder.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.targetFolder.Location = new System.Drawing.Point(75, 37);
            this.targetFolder.MinimumSize = new System.Drawing.Size(0, 20);
            this.targetFolder.Name = "targetFolder";
            this.targetFolder.Size = new System.Drawing.Size(336, 20);
            this.targetFolder.TabIndex = 1;
            this.targetFolder.TextChanged += new System.EventHandler(this.targetFolder_TextChanged);
            this.targetFolder.Leave += new System.EventHandler(this.targetFolder_Leave);
            // 
            // checkBoxX3
            // 
            this.checkBoxX3.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX3.FocusCuesEnabled = false;
            this.checkBoxX3.Location = new System.Drawing.Point(229, 63);
            this.checkBoxX3.Name = "cbxCopyOnlyNewer";
            this.checkBoxX3.Size = new System.Drawing.Size(186, 23);
            this.checkBoxX3.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxX3.TabIndex = 3;
            this.checkBoxX3.Text = "Copy only if source file is newer";
            this.checkBoxX3.CheckedChanged += new System.EventHandler(this.checkBoxX3_CheckedChanged);
            // 
            // limitBandwidthCheckBox
            // 
            this.limitBandwidthCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.limitBandwidthCheckBox.AutoSize = true;
            this.limitBandwidthCheckBox.Location = new System.Drawing.Point(3, 2);
            this.limitBandwidthCheckBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.limitBandwidthCheckBox.Name = "limitBandwidthCheckBox";
            this.limitBandwidthCheckBox.Size = new System.Drawing.Size(111, 17);
            this.limitBandwidthCheckBox.TabIndex = 1;
            this.limitBandwidthCheckBox.Text = "Limit bandwidth to";
            this.limitBandwidthCheckBox.UseVisualStyleBackColor = true;
            this.limitBandwidthCheckBox.CheckedChanged += new System.EventHandler(this.limitBandwidthCheckBox_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.numericUpDownBandwidth);
            this.panel1.Controls.Add(this.limitBandwidthCheckBox);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Location = new System.Drawing.Point(73, 92);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(229, 20);
            this.panel1.TabIndex = 4;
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
            // checkBoxX1
            // 
            this.checkBoxX1.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX1.FocusCuesEnabled = false;
            this.checkBoxX1.Location = new System.Drawing.Point(308, 89);
            this.checkBoxX1.Name = "cbxIgnoreFailure";
            this.checkBoxX1.Size = new System.Drawing.Size(97, 23);
            this.checkBoxX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxX1.TabIndex = 68;
            this.checkBoxX1.Text = "Ignore Failures";
            // 
            // ucSelectCreds
            // 
            this.ucSelectCreds.AllowAddNew = false;
            this.ucSelectCreds.AllowCurrentUser = false;
            this.ucSelectCreds.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucSelectCreds.Location = new System.Drawing.Point(0, 162);
            this.ucSelectCreds.Name = "ucSelectCreds1";
            this.ucSelectCreds.Size = new System.Drawing.Size(461, 184);
            this.ucSelectCreds.TabIndex = 69;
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
            this.numericUpDownBandwidth.TabIndex = 21;
            // 
            // ucGather
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucSelectCreds);
            this.Controls.Add(this.checkBoxX1);
            this.Controls.Add(this.checkBoxX3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SourcePath);
            this.Controls.Add(this.checkBoxX2);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.targetFolder);
            this.Name = "ucGather";
            this.Size = new System.Drawing.Size(461, 346);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBandwidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private DevComponents.DotNetBar.LabelX labelX1;
        protected DevComponents.DotNetBar.LabelX label2;
        protected DevComponents.DotNetBar.Controls.TextBoxX SourcePath;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;
        private DevComponents.DotNetBar.ButtonX btnBrowse;
        private DevComponents.DotNetBar.LabelX label11;
        private DevComponents.DotNetBar.Controls.TextBoxX targetFolder;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox limitBandwidthCheckBox;
        private System.Windows.Forms.Label label6;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX1;
        private CalnoRix.Controls.Credentials.ucSelectCreds ucSelectCreds;
        private System.Windows.Forms.NumericUpDown numericUpDownBandwidth;
    }
}
