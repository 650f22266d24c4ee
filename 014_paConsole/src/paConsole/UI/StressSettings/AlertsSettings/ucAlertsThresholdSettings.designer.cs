namespace paConsole.UI.StressSettings.AlertsSettings
{
	using DevComponents.DotNetBar;
	using DevComponents.DotNetBar.Controls;
	using CalnoRix.Controls.Transparent;
	
	partial class ucAlertsThresholdSettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private CheckBoxX cbxInherit;
		private DevComponents.DotNetBar.Controls.Slider sldLowAlert;
		private DevComponents.DotNetBar.Controls.Slider sldMediumAlert;
		private DevComponents.DotNetBar.Controls.Slider sldHighAlert;
		private DevComponents.DotNetBar.Controls.Slider sldCriticalAlert;
		private DevComponents.DotNetBar.LabelX lblName;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.LabelX labelX3;
		private System.Windows.Forms.NumericUpDown nudLowAlert;
		private System.Windows.Forms.NumericUpDown nudMediumAlert;
		private System.Windows.Forms.NumericUpDown nudHighAlert;
		private System.Windows.Forms.NumericUpDown nudCriticalAlert;
		private TransparentTableLayoutPanel transparentTableLayoutPanel1;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(components);
			this.cbxInherit = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.lblName = new DevComponents.DotNetBar.LabelX();
			this.sldLowAlert = new DevComponents.DotNetBar.Controls.Slider();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.sldMediumAlert = new DevComponents.DotNetBar.Controls.Slider();
			this.sldHighAlert = new DevComponents.DotNetBar.Controls.Slider();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this.sldCriticalAlert = new DevComponents.DotNetBar.Controls.Slider();
			this.nudLowAlert = new System.Windows.Forms.NumericUpDown();
			this.nudMediumAlert = new System.Windows.Forms.NumericUpDown();
			this.nudHighAlert = new System.Windows.Forms.NumericUpDown();
			this.nudCriticalAlert = new System.Windows.Forms.NumericUpDown();
			this.transparentTableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLowAlert)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMediumAlert)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHighAlert)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudCriticalAlert)).BeginInit();
			this.SuspendLayout();
			// 
			// transparentTableLayoutPanel1
			// 
			this.transparentTableLayoutPanel1.ColumnCount = 6;
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 56F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 79F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.transparentTableLayoutPanel1.Controls.Add(this.cbxInherit, 0, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.lblName, 1, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.sldLowAlert, 2, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 1, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.sldMediumAlert, 2, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.sldHighAlert, 2, 4);
			this.transparentTableLayoutPanel1.Controls.Add(this.labelX2, 1, 4);
			this.transparentTableLayoutPanel1.Controls.Add(this.labelX3, 1, 5);
			this.transparentTableLayoutPanel1.Controls.Add(this.sldCriticalAlert, 2, 5);
			this.transparentTableLayoutPanel1.Controls.Add(this.nudLowAlert, 4, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.nudMediumAlert, 4, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.nudHighAlert, 4, 4);
			this.transparentTableLayoutPanel1.Controls.Add(this.nudCriticalAlert, 4, 5);
			this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
			this.transparentTableLayoutPanel1.RowCount = 7;
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(375, 164);
			this.transparentTableLayoutPanel1.TabIndex = 10;
			// 
			// cbxInherit
			// 
			this.cbxInherit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.cbxInherit, 5);
			this.cbxInherit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbxInherit.FocusCuesEnabled = false;
			this.cbxInherit.Location = new System.Drawing.Point(3, 3);
			this.cbxInherit.Name = "cbxInherit";
			this.cbxInherit.Size = new System.Drawing.Size(368, 24);
			this.cbxInherit.Style = eDotNetBarStyle.Office2010;
			this.cbxInherit.TabIndex = 7;
			this.cbxInherit.Text = "Inherit";
			this.cbxInherit.CheckedChanged += new System.EventHandler(this.cbxInherit_CheckedChanged);
			// 
			// lblName
			// 
			this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblName.Location = new System.Drawing.Point(8, 41);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(50, 24);
			this.lblName.TabIndex = 9;
			this.lblName.Text = "Low";
			// 
			// sldLowAlert
			// 
			this.sldLowAlert.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.sldLowAlert, 2);
			this.sldLowAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sldLowAlert.FocusCuesEnabled = false;
			this.sldLowAlert.LabelVisible = false;
			this.sldLowAlert.LabelWidth = 50;
			this.sldLowAlert.Location = new System.Drawing.Point(64, 41);
			this.sldLowAlert.Name = "sliderLow1";
			this.sldLowAlert.Size = new System.Drawing.Size(241, 24);
			this.sldLowAlert.Style = eDotNetBarStyle.Office2010;
			this.sldLowAlert.TabIndex = 5;
			this.sldLowAlert.Text = "Slider";
			this.sldLowAlert.Value = 0;
			this.sldLowAlert.ValueChanged += new System.EventHandler(this.sldLowAlert_ValueChanged);
			// 
			// labelX1
			// 
			this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX1.Location = new System.Drawing.Point(8, 71);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(50, 24);
			this.labelX1.TabIndex = 10;
			this.labelX1.Text = "Medium";
			// 
			// sldMediumAlert
			// 
			this.sldMediumAlert.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.sldMediumAlert, 2);
			this.sldMediumAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sldMediumAlert.FocusCuesEnabled = false;
			this.sldMediumAlert.LabelVisible = false;
			this.sldMediumAlert.LabelWidth = 50;
			this.sldMediumAlert.Location = new System.Drawing.Point(64, 71);
			this.sldMediumAlert.Name = "sliderMedium1";
			this.sldMediumAlert.Size = new System.Drawing.Size(241, 24);
			this.sldMediumAlert.Style = eDotNetBarStyle.Office2010;
			this.sldMediumAlert.TabIndex = 6;
			this.sldMediumAlert.Text = "Slider";
			this.sldMediumAlert.Value = 0;
			this.sldMediumAlert.ValueChanged += new System.EventHandler(this.sldMediumAlert_ValueChanged);
			// 
			// sldHighAlert
			// 
			this.sldHighAlert.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.sldHighAlert, 2);
			this.sldHighAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sldHighAlert.FocusCuesEnabled = false;
			this.sldHighAlert.LabelVisible = false;
			this.sldHighAlert.LabelWidth = 50;
			this.sldHighAlert.Location = new System.Drawing.Point(64, 101);
			this.sldHighAlert.Name = "sliderHigh1";
			this.sldHighAlert.Size = new System.Drawing.Size(241, 24);
			this.sldHighAlert.Style = eDotNetBarStyle.Office2010;
			this.sldHighAlert.TabIndex = 7;
			this.sldHighAlert.Text = "Slider";
			this.sldHighAlert.Value = 0;
			this.sldHighAlert.ValueChanged += new System.EventHandler(this.sldHighAlert_ValueChanged);
			// 
			// labelX2
			// 
			this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX2.Location = new System.Drawing.Point(8, 101);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(50, 24);
			this.labelX2.TabIndex = 11;
			this.labelX2.Text = "High";
			// 
			// labelX3
			// 
			this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX3.Location = new System.Drawing.Point(8, 131);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(50, 24);
			this.labelX3.TabIndex = 12;
			this.labelX3.Text = "Critical";
			// 
			// sldCriticalAlert
			// 
			this.sldCriticalAlert.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.sldCriticalAlert, 2);
			this.sldCriticalAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sldCriticalAlert.FocusCuesEnabled = false;
			this.sldCriticalAlert.LabelVisible = false;
			this.sldCriticalAlert.LabelWidth = 50;
			this.sldCriticalAlert.Location = new System.Drawing.Point(64, 131);
			this.sldCriticalAlert.Name = "sliderCritical1";
			this.sldCriticalAlert.Size = new System.Drawing.Size(241, 24);
			this.sldCriticalAlert.Style = eDotNetBarStyle.Office2010;
			this.sldCriticalAlert.TabIndex = 8;
			this.sldCriticalAlert.Text = "Slider";
			this.sldCriticalAlert.Value = 0;
			this.sldCriticalAlert.ValueChanged += new System.EventHandler(this.sldCriticalAlert_ValueChanged);
			// 
			// nudLowAlert
			// 
			this.nudLowAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nudLowAlert.Location = new System.Drawing.Point(311, 41);
			this.nudLowAlert.Name = "numericUpDownLow";
			this.nudLowAlert.Size = new System.Drawing.Size(60, 20);
			this.nudLowAlert.TabIndex = 15;
			this.nudLowAlert.ValueChanged += new System.EventHandler(this.nudLowAlert_ValueChanged);
			// 
			// nudMediumAlert
			// 
			this.nudMediumAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nudMediumAlert.Location = new System.Drawing.Point(311, 71);
			this.nudMediumAlert.Name = "numericUpDownMedium";
			this.nudMediumAlert.Size = new System.Drawing.Size(60, 20);
			this.nudMediumAlert.TabIndex = 16;
			this.nudMediumAlert.ValueChanged += new System.EventHandler(this.nudMediumAlert_ValueChanged);
			// 
			// nudHighAlert
			// 
			this.nudHighAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nudHighAlert.Location = new System.Drawing.Point(311, 101);
			this.nudHighAlert.Name = "numericUpDownHigh";
			this.nudHighAlert.Size = new System.Drawing.Size(60, 20);
			this.nudHighAlert.TabIndex = 17;
			this.nudHighAlert.ValueChanged += new System.EventHandler(this.nudHighAlert_ValueChanged);
			// 
			// nudCriticalAlert
			// 
			this.nudCriticalAlert.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nudCriticalAlert.Location = new System.Drawing.Point(311, 131);
			this.nudCriticalAlert.Name = "numericUpDownCritical";
			this.nudCriticalAlert.Size = new System.Drawing.Size(60, 20);
			this.nudCriticalAlert.TabIndex = 18;
			this.nudCriticalAlert.ValueChanged += new System.EventHandler(this.nudCriticalAlert_ValueChanged);
			// 
			// ucAlertsThresholdSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.transparentTableLayoutPanel1);
			this.Name = "ucAlertsThresholdSettings";
			this.Size = new System.Drawing.Size(375, 164);
			this.transparentTableLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudLowAlert)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMediumAlert)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHighAlert)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudCriticalAlert)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
