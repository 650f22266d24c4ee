namespace paConsole.UI.Dialogs
{
    partial class ucEventLogFilter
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
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.picAuditFailure = new System.Windows.Forms.PictureBox();
            this.picWarning = new System.Windows.Forms.PictureBox();
            this.picError = new System.Windows.Forms.PictureBox();
            this.ckbAuditFailure = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbWarnings = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbError = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.modalWindowEnabler1 = new ModalWindowEnabler(this.components);
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAuditFailure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picError)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.ckbAuditFailure);
            this.panelEx1.Controls.Add(this.ckbWarnings);
            this.panelEx1.Controls.Add(this.ckbError);
            this.panelEx1.Controls.Add(this.picAuditFailure);
            this.panelEx1.Controls.Add(this.picWarning);
            this.panelEx1.Controls.Add(this.picError);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(622, 135);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // picAuditFailure
            // 
            this.picAuditFailure.Image = global::paConsole.UI.Properties.Resources.Winnet_16;
            this.picAuditFailure.Location = new System.Drawing.Point(66, 76);
            this.picAuditFailure.Name = "picAuditFailure";
            this.picAuditFailure.Size = new System.Drawing.Size(23, 20);
            this.picAuditFailure.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picAuditFailure.TabIndex = 7;
            this.picAuditFailure.TabStop = false;
            this.picAuditFailure.Click += new System.EventHandler(this.picError_Click);
            // 
            // picWarning
            // 
            this.picWarning.Image = global::paConsole.UI.Properties.Resources.events_warnings_16;
            this.picWarning.Location = new System.Drawing.Point(66, 44);
            this.picWarning.Name = "picWarning";
            this.picWarning.Size = new System.Drawing.Size(23, 20);
            this.picWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picWarning.TabIndex = 6;
            this.picWarning.TabStop = false;
            // 
            // picError
            // 
            this.picError.Image = global::paConsole.UI.Properties.Resources.Deny2_16;
            this.picError.Location = new System.Drawing.Point(66, 12);
            this.picError.Name = "picError";
            this.picError.Size = new System.Drawing.Size(23, 20);
            this.picError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picError.TabIndex = 5;
            this.picError.TabStop = false;
            // 
            // ckbAuditFailure
            // 
            this.ckbAuditFailure.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbAuditFailure.Location = new System.Drawing.Point(114, 73);
            this.ckbAuditFailure.Name = "ckbAuditFailure";
            this.ckbAuditFailure.Size = new System.Drawing.Size(209, 23);
            this.ckbAuditFailure.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ckbAuditFailure.TabIndex = 8;
            this.ckbAuditFailure.Text = "Collect Audit Failure Events";
            this.ckbAuditFailure.CheckedChanged += new System.EventHandler(this.Dirty_Changed);
            // 
            // ckbWarnings
            // 
            this.ckbWarnings.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbWarnings.Location = new System.Drawing.Point(114, 44);
            this.ckbWarnings.Name = "ckbWarnings";
            this.ckbWarnings.Size = new System.Drawing.Size(209, 23);
            this.ckbWarnings.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ckbWarnings.TabIndex = 8;
            this.ckbWarnings.Text = "Collect Warning Events";
            this.ckbWarnings.CheckedChanged += new System.EventHandler(this.Dirty_Changed);
            // 
            // ckbError
            // 
            this.ckbError.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbError.Location = new System.Drawing.Point(114, 12);
            this.ckbError.Name = "ckbError";
            this.ckbError.Size = new System.Drawing.Size(209, 23);
            this.ckbError.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ckbError.TabIndex = 8;
            this.ckbError.Text = "Collect Error Events";
            this.ckbError.CheckedChanged += new System.EventHandler(this.Dirty_Changed);
            // 
            // modalWindowEnabler1
            // 
            this.modalWindowEnabler1.ContainerControl = this;
            // 
            // ucEventLogFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucEventLogFilter";
            this.Size = new System.Drawing.Size(622, 135);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picAuditFailure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picError)).EndInit();
            this.ResumeLayout(false);

        }
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private ModalWindowEnabler modalWindowEnabler1;
        private System.Windows.Forms.PictureBox picWarning;
        private System.Windows.Forms.PictureBox picError;
        private System.Windows.Forms.PictureBox picAuditFailure;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbAuditFailure;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbWarnings;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbError;
        #endregion
    }
}
