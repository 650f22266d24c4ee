namespace paConsole.UI.StressSettings.AlertsSettings
{
    partial class ucAlertsSettingsPanel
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
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.cbxInherit = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblInherit = new DevComponents.DotNetBar.LabelX();
            this.alertSettingsCritical = new ucAlertSettingsRow();
            this.alertSettingsHigh = new ucAlertSettingsRow();
            this.alertSettingsMedium = new ucAlertSettingsRow();
            this.alertSettingsLow = new ucAlertSettingsRow();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.lblInherit);
            this.panelEx1.Controls.Add(this.cbxInherit);
            this.panelEx1.Controls.Add(this.alertSettingsCritical);
            this.panelEx1.Controls.Add(this.alertSettingsHigh);
            this.panelEx1.Controls.Add(this.alertSettingsMedium);
            this.panelEx1.Controls.Add(this.alertSettingsLow);
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(553, 184);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(4, 23);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(75, 23);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Level Settings: ";
            // 
            // cbxInherit
            // 
            this.cbxInherit.BackgroundStyle.Class = "";
            this.cbxInherit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxInherit.FocusCuesEnabled = false;
            this.cbxInherit.Location = new System.Drawing.Point(0, 0);
            this.cbxInherit.Name = "cbxInherit";
            this.cbxInherit.Size = new System.Drawing.Size(100, 23);
            this.cbxInherit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxInherit.TabIndex = 5;
            this.cbxInherit.Text = "Inherit";
            this.cbxInherit.CheckedChanged += new System.EventHandler(this.cbxInherit_CheckedChanged);
            // 
            // lblInherit
            // 
            this.lblInherit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInherit.BackgroundStyle.Class = "";
            this.lblInherit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInherit.Location = new System.Drawing.Point(85, 0);
            this.lblInherit.Name = "lblInherit";
            this.lblInherit.Size = new System.Drawing.Size(416, 23);
            this.lblInherit.TabIndex = 6;
            this.lblInherit.Text = "Level Settings: ";
            // 
            // alertSettingsCritical
            // 
            this.alertSettingsCritical.BackColor = System.Drawing.Color.Transparent;
            this.alertSettingsCritical.Location = new System.Drawing.Point(22, 145);
            this.alertSettingsCritical.Name = "alertSettingsCritical";
            this.alertSettingsCritical.Size = new System.Drawing.Size(479, 28);
            this.alertSettingsCritical.TabIndex = 4;
            // 
            // alertSettingsHigh
            // 
            this.alertSettingsHigh.BackColor = System.Drawing.Color.Transparent;
            this.alertSettingsHigh.Location = new System.Drawing.Point(22, 111);
            this.alertSettingsHigh.Name = "alertSettingsHigh";
            this.alertSettingsHigh.Size = new System.Drawing.Size(479, 28);
            this.alertSettingsHigh.TabIndex = 3;
            // 
            // alertSettingsMedium
            // 
            this.alertSettingsMedium.BackColor = System.Drawing.Color.Transparent;
            this.alertSettingsMedium.Location = new System.Drawing.Point(22, 77);
            this.alertSettingsMedium.Name = "alertSettingsMedium";
            this.alertSettingsMedium.Size = new System.Drawing.Size(479, 28);
            this.alertSettingsMedium.TabIndex = 2;
            // 
            // alertSettingsLow
            // 
            this.alertSettingsLow.BackColor = System.Drawing.Color.Transparent;
            this.alertSettingsLow.Location = new System.Drawing.Point(22, 43);
            this.alertSettingsLow.Name = "alertSettingsLow";
            this.alertSettingsLow.Size = new System.Drawing.Size(479, 28);
            this.alertSettingsLow.TabIndex = 1;
            // 
            // ucAlertsSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucAlertsSettingsPanel";
            this.Size = new System.Drawing.Size(553, 184);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX labelX1;
        private ucAlertSettingsRow alertSettingsCritical;
        private ucAlertSettingsRow alertSettingsHigh;
        private ucAlertSettingsRow alertSettingsMedium;
        private ucAlertSettingsRow alertSettingsLow;
        private DevComponents.DotNetBar.LabelX lblInherit;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxInherit;
    }
}
