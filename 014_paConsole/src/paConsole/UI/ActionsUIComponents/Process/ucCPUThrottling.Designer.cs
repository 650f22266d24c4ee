namespace paConsole.UI.ActionsUIComponents.Process
{
    partial class ucCPUThrottling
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.cpuLimitInput = new DevComponents.Editors.IntegerInput();
            this.cpuSlider = new DevComponents.DotNetBar.Controls.Slider();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cpuLimitInput)).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cpuLimitInput
            // 
            this.cpuLimitInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            // 
            // 
            // 
            this.cpuLimitInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.cpuLimitInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cpuLimitInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.cpuLimitInput.Location = new System.Drawing.Point(161, 17);
            this.cpuLimitInput.MaxValue = 100;
            this.cpuLimitInput.MinValue = 0;
            this.cpuLimitInput.Name = "cpuLimitInput";
            this.cpuLimitInput.ShowUpDown = true;
            this.cpuLimitInput.Size = new System.Drawing.Size(66, 20);
            this.cpuLimitInput.TabIndex = 8;
            this.cpuLimitInput.Value = 100;
            this.cpuLimitInput.ValueChanged += new System.EventHandler(this.cpuLimitInput_ValueChanged);
            // 
            // cpuSlider
            // 
            this.cpuSlider.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cpuSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cpuSlider.FocusCuesEnabled = false;
            this.cpuSlider.LabelPosition = DevComponents.DotNetBar.eSliderLabelPosition.Right;
            this.cpuSlider.Location = new System.Drawing.Point(18, 3);
            this.cpuSlider.Name = "sliderCPU";
            this.transparentTableLayoutPanel1.SetRowSpan(this.cpuSlider, 3);
            this.cpuSlider.Size = new System.Drawing.Size(137, 38);
            this.cpuSlider.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cpuSlider.TabIndex = 7;
            this.cpuSlider.Text = "CPU Limit";
            this.cpuSlider.Value = 100;
            this.cpuSlider.ValueChanged += new System.EventHandler(this.cpuSlider_ValueChanged);
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 143F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 73F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Controls.Add(this.cpuSlider, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.cpuLimitInput, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.label1, 3, 1);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(267, 44);
            this.transparentTableLayoutPanel1.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(234, 4);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(1, 9, 1, 1);
            this.label1.Size = new System.Drawing.Size(14, 36);
            this.label1.TabIndex = 9;
            this.label1.Text = "%";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucCPUThrottling
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(247, 44);
            this.Name = "ucCPUThrottling";
            this.Size = new System.Drawing.Size(267, 44);
            ((System.ComponentModel.ISupportInitialize)(this.cpuLimitInput)).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.Slider cpuSlider;
        private DevComponents.Editors.IntegerInput cpuLimitInput;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private System.Windows.Forms.Label label1;
    }
}
