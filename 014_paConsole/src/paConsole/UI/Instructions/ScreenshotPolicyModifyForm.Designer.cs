namespace paConsole.UI.Instructions
{
    partial class ScreenshotPolicyModifyForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenshotPolicyModifyForm));
            this.btnOrganization = new DevComponents.DotNetBar.ButtonX();
            this.btnForest = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblForestDescription = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.lblOrganizationDescription = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblDescription = new DevComponents.DotNetBar.LabelX();
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // btnOrganization
            this.btnOrganization.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOrganization.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOrganization.Location = new System.Drawing.Point(137, 109);
            this.btnOrganization.Name = "btnOrganization";
            this.btnOrganization.Size = new System.Drawing.Size(424, 23);
            this.btnOrganization.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnOrganization.TabIndex = 0;
            this.btnOrganization.Text = "Restrict Screenshot at the ZalriVio Organization Level";
            this.btnOrganization.Click += new System.EventHandler(this.btnOrganization_Click);
            // btnForest
            this.btnForest.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnForest.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnForest.Location = new System.Drawing.Point(137, 250);
            this.btnForest.Name = "btnForest";
            this.btnForest.Size = new System.Drawing.Size(424, 23);
            this.btnForest.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnForest.TabIndex = 1;
            this.btnForest.Text = "Restrict Screenshot for the entire Active Directory Forest";
            this.btnForest.Click += new System.EventHandler(this.btnForest_Click);
            // panelEx1
            this.panelEx1.CanvasColor = System.Drawing.Color.Transparent;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.panel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(699, 393);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // transparentTableLayoutPanel1
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.transparentTableLayoutPanel1.Controls.Add(this.lblForestDescription, 2, 4);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnForest, 2, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX2, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnOrganization, 2, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.lblOrganizationDescription, 2, 1);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 111);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 6;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(699, 282);
            this.transparentTableLayoutPanel1.TabIndex = 7;
            // lblForestDescription
            this.lblForestDescription.BackgroundStyle.Class = "";
            this.lblForestDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblForestDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblForestDescription.Location = new System.Drawing.Point(63, 174);
            this.lblForestDescription.Name = "lblForestDescription";
            this.lblForestDescription.Size = new System.Drawing.Size(573, 64);
            this.lblForestDescription.TabIndex = 8;
            this.lblForestDescription.Text = "All users using ZalriVio in %orgName% ZalriVio Organization will not have acce" +
    "ss to the screen shot feature for servers and workstations in the %forestName% D" +
    "omain.";
            this.lblForestDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblForestDescription.WordWrap = true;
            // labelX1
            this.labelX1.AutoSize = true;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.labelX1, 2);
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.Location = new System.Drawing.Point(48, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(288, 15);
            this.labelX1.TabIndex = 4;
            this.labelX1.Text = "Restrict Screenshot at the ZalriVio Organization Level";
            // labelX2
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.labelX2, 2);
            this.labelX2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX2.Location = new System.Drawing.Point(48, 144);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(289, 15);
            this.labelX2.TabIndex = 5;
            this.labelX2.Text = "Restrict Screenshot for the entire Active Directory Forest";
            // lblOrganizationDescription
            this.lblOrganizationDescription.BackgroundStyle.Class = "";
            this.lblOrganizationDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblOrganizationDescription.Location = new System.Drawing.Point(63, 33);
            this.lblOrganizationDescription.Name = "lblOrganizationDescription";
            this.lblOrganizationDescription.Size = new System.Drawing.Size(573, 64);
            this.lblOrganizationDescription.TabIndex = 6;
            this.lblOrganizationDescription.Text = "All users using ZalriVio in %orgName% ZalriVio Organization will not have acces" +
    "s to the screen shot feature for servers and workstations in this organization. ";
            this.lblOrganizationDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblOrganizationDescription.WordWrap = true;
            // panel1
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblDescription);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(699, 111);
            this.panel1.TabIndex = 3;
            // lblDescription
            this.lblDescription.BackgroundStyle.Class = "";
            this.lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.PaddingLeft = 20;
            this.lblDescription.PaddingRight = 20;
            this.lblDescription.Size = new System.Drawing.Size(697, 109);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "By default ZalriVio allows any user of the organization to take the live screen" +
    "shot of a remote server or workstations (it if doesn\'t require additional validat" +
    "ions of the user).";
            this.lblDescription.WordWrap = true;
            // ScreenshotPolicyModifyForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(699, 393);
            this.Controls.Add(this.panelEx1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScreenshotPolicyModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Screenshot Restriction Policy";
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnOrganization;
        private DevComponents.DotNetBar.ButtonX btnForest;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.LabelX lblDescription;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblForestDescription;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX lblOrganizationDescription;
    }
}
