namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    partial class UcCopMonitorSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcCopMonitorSettings));
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.groupBoxBackupAndZip = new System.Windows.Forms.GroupBox();
            this.numBackupAndZipJobMinutes = new System.Windows.Forms.NumericUpDown();
            this.labelXBackupAndZipJobIntervalMinutes = new DevComponents.DotNetBar.LabelX();
            this.numMinMinutes = new System.Windows.Forms.NumericUpDown();
            this.labelXMinMinutes = new DevComponents.DotNetBar.LabelX();
            this.numMinDays = new System.Windows.Forms.NumericUpDown();
            this.labelXMinDays = new DevComponents.DotNetBar.LabelX();
            this.numMinFiles = new System.Windows.Forms.NumericUpDown();
            this.labelXMinFiles = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numDiskSpaceThreshold = new System.Windows.Forms.NumericUpDown();
            this.labelXDiskSpaceThreshold = new DevComponents.DotNetBar.LabelX();
            this.numDaysBeforeZipFilesDelete = new System.Windows.Forms.NumericUpDown();
            this.labelXMInDaysOldZipDelete = new DevComponents.DotNetBar.LabelX();
            this.btnResetDefaultVAlues = new System.Windows.Forms.Button();
            this.groupBoxBackupAndZip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBackupAndZipJobMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinFiles)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDiskSpaceThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDaysBeforeZipFilesDelete)).BeginInit();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.FontBold = true;
            this.labelX1.ForeColor = System.Drawing.Color.Navy;
            this.labelX1.Location = new System.Drawing.Point(35, 17);
            this.labelX1.Margin = new System.Windows.Forms.Padding(4);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(484, 28);
            this.labelX1.TabIndex = 17;
            this.labelX1.Text = "Backup Settings for On-Prem Monitor Activity";
            // 
            // groupBoxBackupAndZip
            // 
            this.groupBoxBackupAndZip.Controls.Add(this.numBackupAndZipJobMinutes);
            this.groupBoxBackupAndZip.Controls.Add(this.labelXBackupAndZipJobIntervalMinutes);
            this.groupBoxBackupAndZip.Controls.Add(this.numMinMinutes);
            this.groupBoxBackupAndZip.Controls.Add(this.labelXMinMinutes);
            this.groupBoxBackupAndZip.Controls.Add(this.numMinDays);
            this.groupBoxBackupAndZip.Controls.Add(this.labelXMinDays);
            this.groupBoxBackupAndZip.Controls.Add(this.numMinFiles);
            this.groupBoxBackupAndZip.Controls.Add(this.labelXMinFiles);
            this.groupBoxBackupAndZip.ForeColor = System.Drawing.Color.Navy;
            this.groupBoxBackupAndZip.Location = new System.Drawing.Point(35, 159);
            this.groupBoxBackupAndZip.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxBackupAndZip.Name = "groupBoxBackupAndZip";
            this.groupBoxBackupAndZip.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxBackupAndZip.Size = new System.Drawing.Size(556, 186);
            this.groupBoxBackupAndZip.TabIndex = 33;
            this.groupBoxBackupAndZip.TabStop = false;
            this.groupBoxBackupAndZip.Text = "Backup and zip";
            // 
            // numBackupAndZipJobMinutes
            // 
            this.numBackupAndZipJobMinutes.Location = new System.Drawing.Point(432, 37);
            this.numBackupAndZipJobMinutes.Margin = new System.Windows.Forms.Padding(4);
            this.numBackupAndZipJobMinutes.Maximum = new decimal(new int[] { 50000, 0, 0, 0 });
            this.numBackupAndZipJobMinutes.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numBackupAndZipJobMinutes.Name = "numBackupAndZipJobMinutes";
            this.numBackupAndZipJobMinutes.Size = new System.Drawing.Size(83, 22);
            this.numBackupAndZipJobMinutes.TabIndex = 46;
            this.numBackupAndZipJobMinutes.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            // 
            // labelXBackupAndZipJobIntervalMinutes
            // 
            this.labelXBackupAndZipJobIntervalMinutes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXBackupAndZipJobIntervalMinutes.Location = new System.Drawing.Point(21, 36);
            this.labelXBackupAndZipJobIntervalMinutes.Margin = new System.Windows.Forms.Padding(4);
            this.labelXBackupAndZipJobIntervalMinutes.Name = "labelXBackupAndZipJobIntervalMinutes";
            this.labelXBackupAndZipJobIntervalMinutes.Size = new System.Drawing.Size(403, 28);
            this.labelXBackupAndZipJobIntervalMinutes.TabIndex = 45;
            this.labelXBackupAndZipJobIntervalMinutes.Text = "Activity files maintenance job interval in minutes";
            // 
            // numMinMinutes
            // 
            this.numMinMinutes.Location = new System.Drawing.Point(432, 144);
            this.numMinMinutes.Margin = new System.Windows.Forms.Padding(4);
            this.numMinMinutes.Maximum = new decimal(new int[] { 50000, 0, 0, 0 });
            this.numMinMinutes.Minimum = new decimal(new int[] { 120, 0, 0, 0 });
            this.numMinMinutes.Name = "numMinMinutes";
            this.numMinMinutes.Size = new System.Drawing.Size(83, 22);
            this.numMinMinutes.TabIndex = 38;
            this.numMinMinutes.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numMinMinutes.ValueChanged += new System.EventHandler(this.numMinMinutes_ValueChanged);
            // 
            // labelXMinMinutes
            // 
            this.labelXMinMinutes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXMinMinutes.Location = new System.Drawing.Point(21, 143);
            this.labelXMinMinutes.Margin = new System.Windows.Forms.Padding(4);
            this.labelXMinMinutes.Name = "labelXMinMinutes";
            this.labelXMinMinutes.Size = new System.Drawing.Size(403, 28);
            this.labelXMinMinutes.TabIndex = 37;
            this.labelXMinMinutes.Text = "Minimum file age in minutes before backing up";
            // 
            // numMinDays
            // 
            this.numMinDays.Location = new System.Drawing.Point(432, 108);
            this.numMinDays.Margin = new System.Windows.Forms.Padding(4);
            this.numMinDays.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numMinDays.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numMinDays.Name = "numMinDays";
            this.numMinDays.Size = new System.Drawing.Size(83, 22);
            this.numMinDays.TabIndex = 36;
            this.numMinDays.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numMinDays.ValueChanged += new System.EventHandler(this.numMinDays_ValueChanged);
            // 
            // labelXMinDays
            // 
            this.labelXMinDays.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXMinDays.Location = new System.Drawing.Point(21, 107);
            this.labelXMinDays.Margin = new System.Windows.Forms.Padding(4);
            this.labelXMinDays.Name = "labelXMinDays";
            this.labelXMinDays.Size = new System.Drawing.Size(403, 28);
            this.labelXMinDays.TabIndex = 35;
            this.labelXMinDays.Text = "Minimum file age in days before backing up";
            // 
            // numMinFiles
            // 
            this.numMinFiles.Location = new System.Drawing.Point(432, 73);
            this.numMinFiles.Margin = new System.Windows.Forms.Padding(4);
            this.numMinFiles.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numMinFiles.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numMinFiles.Name = "numMinFiles";
            this.numMinFiles.Size = new System.Drawing.Size(83, 22);
            this.numMinFiles.TabIndex = 34;
            this.numMinFiles.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            // 
            // labelXMinFiles
            // 
            this.labelXMinFiles.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXMinFiles.Location = new System.Drawing.Point(21, 71);
            this.labelXMinFiles.Margin = new System.Windows.Forms.Padding(4);
            this.labelXMinFiles.Name = "labelXMinFiles";
            this.labelXMinFiles.Size = new System.Drawing.Size(403, 28);
            this.labelXMinFiles.TabIndex = 33;
            this.labelXMinFiles.Text = "Minimum # files before backing up";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.ForeColor = System.Drawing.Color.Navy;
            this.labelX2.Location = new System.Drawing.Point(35, 53);
            this.labelX2.Margin = new System.Windows.Forms.Padding(4);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(556, 81);
            this.labelX2.TabIndex = 34;
            this.labelX2.Text = resources.GetString("labelX2.Text");
            this.labelX2.UseWaitCursor = true;
            this.labelX2.WordWrap = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numDiskSpaceThreshold);
            this.groupBox1.Controls.Add(this.labelXDiskSpaceThreshold);
            this.groupBox1.Controls.Add(this.numDaysBeforeZipFilesDelete);
            this.groupBox1.Controls.Add(this.labelXMInDaysOldZipDelete);
            this.groupBox1.ForeColor = System.Drawing.Color.Navy;
            this.groupBox1.Location = new System.Drawing.Point(39, 385);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(552, 123);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Delete backed up zip files";
            // 
            // numDiskSpaceThreshold
            // 
            this.numDiskSpaceThreshold.Location = new System.Drawing.Point(429, 74);
            this.numDiskSpaceThreshold.Margin = new System.Windows.Forms.Padding(4);
            this.numDiskSpaceThreshold.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numDiskSpaceThreshold.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numDiskSpaceThreshold.Name = "numDiskSpaceThreshold";
            this.numDiskSpaceThreshold.Size = new System.Drawing.Size(83, 22);
            this.numDiskSpaceThreshold.TabIndex = 46;
            this.numDiskSpaceThreshold.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelXDiskSpaceThreshold
            // 
            this.labelXDiskSpaceThreshold.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXDiskSpaceThreshold.ForeColor = System.Drawing.Color.Navy;
            this.labelXDiskSpaceThreshold.Location = new System.Drawing.Point(19, 74);
            this.labelXDiskSpaceThreshold.Margin = new System.Windows.Forms.Padding(4);
            this.labelXDiskSpaceThreshold.Name = "labelXDiskSpaceThreshold";
            this.labelXDiskSpaceThreshold.Size = new System.Drawing.Size(403, 28);
            this.labelXDiskSpaceThreshold.TabIndex = 45;
            this.labelXDiskSpaceThreshold.Text = "Delete zipped files if minimum diskspace reaches below";
            // 
            // numDaysBeforeZipFilesDelete
            // 
            this.numDaysBeforeZipFilesDelete.Location = new System.Drawing.Point(429, 38);
            this.numDaysBeforeZipFilesDelete.Margin = new System.Windows.Forms.Padding(4);
            this.numDaysBeforeZipFilesDelete.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numDaysBeforeZipFilesDelete.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numDaysBeforeZipFilesDelete.Name = "numDaysBeforeZipFilesDelete";
            this.numDaysBeforeZipFilesDelete.Size = new System.Drawing.Size(83, 22);
            this.numDaysBeforeZipFilesDelete.TabIndex = 44;
            this.numDaysBeforeZipFilesDelete.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            // 
            // labelXMInDaysOldZipDelete
            // 
            this.labelXMInDaysOldZipDelete.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXMInDaysOldZipDelete.ForeColor = System.Drawing.Color.Navy;
            this.labelXMInDaysOldZipDelete.Location = new System.Drawing.Point(19, 38);
            this.labelXMInDaysOldZipDelete.Margin = new System.Windows.Forms.Padding(4);
            this.labelXMInDaysOldZipDelete.Name = "labelXMInDaysOldZipDelete";
            this.labelXMInDaysOldZipDelete.Size = new System.Drawing.Size(403, 28);
            this.labelXMInDaysOldZipDelete.TabIndex = 43;
            this.labelXMInDaysOldZipDelete.Text = "Minimum days before deleting the backed up zipped files";
            // 
            // btnResetDefaultVAlues
            // 
            this.btnResetDefaultVAlues.Location = new System.Drawing.Point(39, 524);
            this.btnResetDefaultVAlues.Name = "btnResetDefaultVAlues";
            this.btnResetDefaultVAlues.Size = new System.Drawing.Size(107, 37);
            this.btnResetDefaultVAlues.TabIndex = 36;
            this.btnResetDefaultVAlues.Text = "Default";
            this.btnResetDefaultVAlues.UseVisualStyleBackColor = true;
            this.btnResetDefaultVAlues.Click += new System.EventHandler(this.btnRevert_Click);
            // 
            // UcCopMonitorSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnResetDefaultVAlues);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.groupBoxBackupAndZip);
            this.Controls.Add(this.labelX1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "UcCopMonitorSettings";
            this.Size = new System.Drawing.Size(700, 593);
            this.groupBoxBackupAndZip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numBackupAndZipJobMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinFiles)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numDiskSpaceThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDaysBeforeZipFilesDelete)).EndInit();
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.LabelX labelX1;
        private System.Windows.Forms.GroupBox groupBoxBackupAndZip;
        private System.Windows.Forms.NumericUpDown numMinMinutes;
        private DevComponents.DotNetBar.LabelX labelXMinMinutes;
        private System.Windows.Forms.NumericUpDown numMinDays;
        private DevComponents.DotNetBar.LabelX labelXMinDays;
        private System.Windows.Forms.NumericUpDown numMinFiles;
        private DevComponents.DotNetBar.LabelX labelXMinFiles;
        private DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.NumericUpDown numBackupAndZipJobMinutes;
        private DevComponents.DotNetBar.LabelX labelXBackupAndZipJobIntervalMinutes;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown numDiskSpaceThreshold;
        private DevComponents.DotNetBar.LabelX labelXDiskSpaceThreshold;
        private System.Windows.Forms.NumericUpDown numDaysBeforeZipFilesDelete;
        private DevComponents.DotNetBar.LabelX labelXMInDaysOldZipDelete;
        private System.Windows.Forms.Button btnResetDefaultVAlues;
    }
}
