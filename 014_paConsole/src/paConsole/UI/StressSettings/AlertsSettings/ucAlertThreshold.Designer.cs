namespace paConsole.UI.StressSettings.AlertsSettings
{
	partial class ucAlertThreshold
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
			this.lblCurrent = new DevComponents.DotNetBar.LabelX();
			this.slider1 = new DevComponents.DotNetBar.Controls.Slider();
			this.lblName = new DevComponents.DotNetBar.LabelX();
			this.SuspendLayout();
			// 
			// lblCurrent
			// 
			this.lblCurrent.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblCurrent.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblCurrent.Location = new System.Drawing.Point(0, 252);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(35, 23);
			this.lblCurrent.TabIndex = 6;
			this.lblCurrent.Text = "Current";
			this.lblCurrent.TextAlignment = System.Drawing.StringAlignment.Center;
			// 
			// slider1
			// 
			this.slider1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.slider1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.slider1.FocusCuesEnabled = false;
			this.slider1.LabelVisible = false;
			this.slider1.LabelWidth = 50;
			this.slider1.Location = new System.Drawing.Point(0, 23);
			this.slider1.Name = "slider1";
			this.slider1.Size = new System.Drawing.Size(35, 229);
			this.slider1.SliderOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.slider1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.slider1.TabIndex = 4;
			this.slider1.Text = "Slider";
			this.slider1.Value = 0;
			this.slider1.ValueChanged += new System.EventHandler(this.slider1_ValueChanged);
			// 
			// lblName
			// 
			this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblName.Location = new System.Drawing.Point(0, 0);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(35, 23);
			this.lblName.TabIndex = 7;
			this.lblName.Text = "slider name";
			this.lblName.TextAlignment = System.Drawing.StringAlignment.Center;
			// 
			// ucAlertThreshold
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.slider1);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblCurrent);
			this.Name = "ucAlertThreshold";
			this.Size = new System.Drawing.Size(35, 275);
			this.ResumeLayout(false);
		}

		#endregion

		private DevComponents.DotNetBar.LabelX lblCurrent;
		private DevComponents.DotNetBar.Controls.Slider slider1;
		private DevComponents.DotNetBar.LabelX lblName;
	}
}
