namespace paConsole.UI.Settings {
    partial class ucCloseButtonBehavior {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.cbSettingGroup = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.cbShutdown = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbMinimizetotray = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panelEx1.SuspendLayout();
            this.cbSettingGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.cbSettingGroup);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.panelEx1.Size = new System.Drawing.Size(523, 366);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // cbSettingGroup
            // 
            this.cbSettingGroup.BackColor = System.Drawing.Color.Transparent;
            this.cbSettingGroup.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cbSettingGroup.Controls.Add(this.cbShutdown);
            this.cbSettingGroup.Controls.Add(this.cbMinimizetotray);
            this.cbSettingGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbSettingGroup.DrawTitleBox = false;
            this.cbSettingGroup.Location = new System.Drawing.Point(5, 10);
            this.cbSettingGroup.Margin = new System.Windows.Forms.Padding(10);
            this.cbSettingGroup.Name = "groupPanel1";
            this.cbSettingGroup.Size = new System.Drawing.Size(513, 45);
            // 
            // 
            // 
            this.cbSettingGroup.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cbSettingGroup.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cbSettingGroup.Style.BackColorGradientAngle = 90;
            this.cbSettingGroup.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.cbSettingGroup.Style.BorderBottomWidth = 1;
            this.cbSettingGroup.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.cbSettingGroup.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.cbSettingGroup.Style.BorderLeftWidth = 1;
            this.cbSettingGroup.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.cbSettingGroup.Style.BorderRightWidth = 1;
            this.cbSettingGroup.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.cbSettingGroup.Style.BorderTopWidth = 1;
            this.cbSettingGroup.Style.CornerDiameter = 4;
            this.cbSettingGroup.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.cbSettingGroup.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.cbSettingGroup.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.cbSettingGroup.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cbSettingGroup.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbSettingGroup.TabIndex = 15;
            this.cbSettingGroup.Text = "Console close behavior ";
            // 
            // cbShutdown
            // 
            this.cbShutdown.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.cbShutdown.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbShutdown.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbShutdown.FocusCuesEnabled = false;
            this.cbShutdown.Location = new System.Drawing.Point(15, 3);
            this.cbShutdown.Name = "cbShutdown";
            this.cbShutdown.Size = new System.Drawing.Size(99, 14);
            this.cbShutdown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbShutdown.TabIndex = 16;
            this.cbShutdown.Text = "Shut down";
            this.cbShutdown.CheckedChanged += new System.EventHandler(OnBUttonsCheckedChanged);
            // 
            // cbMinimizetotray
            // 
            this.cbMinimizetotray.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.cbMinimizetotray.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbMinimizetotray.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbMinimizetotray.FocusCuesEnabled = false;
            this.cbMinimizetotray.Location = new System.Drawing.Point(129, 3);
            this.cbMinimizetotray.Name = "cbMinimizetotray";
            this.cbMinimizetotray.Size = new System.Drawing.Size(140, 14);
            this.cbMinimizetotray.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbMinimizetotray.TabIndex = 17;
            this.cbMinimizetotray.Text = "Minimize to tray";
            this.cbMinimizetotray.CheckedChanged += new System.EventHandler(OnBUttonsCheckedChanged);
            // 
            // ucCloseButtonBehavior
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucCloseButtonBehavior";
            this.Size = new System.Drawing.Size(523, 366);
            this.panelEx1.ResumeLayout(false);
            this.cbSettingGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        void OnBUttonsCheckedChanged(object sender, System.EventArgs e)
        {

            bIsDirty = true;
        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.GroupPanel cbSettingGroup;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbShutdown;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbMinimizetotray;
    }
}
