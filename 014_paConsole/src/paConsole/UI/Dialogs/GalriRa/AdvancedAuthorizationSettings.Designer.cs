namespace paConsole.UI.Dialogs.GalriRa
{
    partial class AdvancedAuthorizationSettings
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedAuthorizationSettings));
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnApply = new DevComponents.DotNetBar.ButtonX();
            this.btnSave = new DevComponents.DotNetBar.ButtonX();
            this.superTabControlPanel16 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.cbxEnableAdvanced = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblIssueDateValue = new System.Windows.Forms.Label();
            this.lblIssuedBy = new System.Windows.Forms.Label();
            this.lblIssuedTo = new System.Windows.Forms.Label();
            this.lblIssuedDate = new System.Windows.Forms.Label();
            this.lblIssueByValue = new System.Windows.Forms.Label();
            this.lblIssueToValue = new System.Windows.Forms.Label();
            this.pnlCertificate = new System.Windows.Forms.Panel();
            this.btnApplySetup = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnGenerate = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelEx1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlCertificate.SuspendLayout();
            this.SuspendLayout();
            // 
            // superTabControlPanel7
            // 
            resources.ApplyResources(this.superTabControlPanel7, "superTabControlPanel7");
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.btnApply);
            this.panelEx1.Controls.Add(this.btnSave);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.panelEx1, "panelEx1");
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            // 
            // btnApply
            // 
            this.btnApply.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            // 
            // btnSave
            // 
            this.btnSave.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            // 
            // superTabControlPanel16
            // 
            resources.ApplyResources(this.superTabControlPanel16, "superTabControlPanel16");
            this.superTabControlPanel16.Name = "superTabControlPanel16";
            // 
            // cbxEnableAdvanced
            // 
            resources.ApplyResources(this.cbxEnableAdvanced, "cbxEnableAdvanced");
            this.cbxEnableAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.cbxEnableAdvanced.ForeColor = System.Drawing.Color.Black;
            this.cbxEnableAdvanced.Name = "cbxEnableAdvanced";
            this.cbxEnableAdvanced.UseVisualStyleBackColor = false;
            this.cbxEnableAdvanced.CheckedChanged += new System.EventHandler(this.cbxEnableAdvanced_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.circularProgress1);
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.circularProgress1, "circularProgress1");
            this.circularProgress1.FocusCuesEnabled = false;
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.PieBorderDark = System.Drawing.Color.White;
            this.circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.circularProgress1.ProgressColor = System.Drawing.Color.FromArgb(236, 103, 0);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.lblIssueDateValue, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblIssuedBy, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblIssuedTo, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblIssuedDate, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblIssueByValue, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblIssueToValue, 1, 1);
            this.tableLayoutPanel1.ForeColor = System.Drawing.Color.Black;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // lblIssueDateValue
            // 
            resources.ApplyResources(this.lblIssueDateValue, "lblIssueDateValue");
            this.lblIssueDateValue.ForeColor = System.Drawing.Color.Black;
            this.lblIssueDateValue.Name = "lblIssueDateValue";
            // 
            // lblIssuedBy
            // 
            resources.ApplyResources(this.lblIssuedBy, "lblIssuedBy");
            this.lblIssuedBy.ForeColor = System.Drawing.Color.Black;
            this.lblIssuedBy.Name = "lblIssuedBy";
            // 
            // lblIssuedTo
            // 
            resources.ApplyResources(this.lblIssuedTo, "lblIssuedTo");
            this.lblIssuedTo.ForeColor = System.Drawing.Color.Black;
            this.lblIssuedTo.Name = "lblIssuedTo";
            // 
            // lblIssuedDate
            // 
            resources.ApplyResources(this.lblIssuedDate, "lblIssuedDate");
            this.lblIssuedDate.ForeColor = System.Drawing.Color.Black;
            this.lblIssuedDate.Name = "lblIssuedDate";
            // 
            // lblIssueByValue
            // 
            resources.ApplyResources(this.lblIssueByValue, "lblIssueByValue");
            this.lblIssueByValue.BackColor = System.Drawing.Color.Transparent;
            this.lblIssueByValue.ForeColor = System.Drawing.Color.Black;
            this.lblIssueByValue.Name = "lblIssueByValue";
            // 
            // lblIssueToValue
            // 
            resources.ApplyResources(this.lblIssueToValue, "lblIssueToValue");
            this.lblIssueToValue.ForeColor = System.Drawing.Color.Black;
            this.lblIssueToValue.Name = "lblIssueToValue";
            // 
            // pnlCertificate
            // 
            this.pnlCertificate.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlCertificate, "pnlCertificate");
            this.pnlCertificate.Controls.Add(this.btnApplySetup);
            this.pnlCertificate.Controls.Add(this.btnBrowse);
            this.pnlCertificate.Controls.Add(this.btnGenerate);
            this.pnlCertificate.Controls.Add(this.label1);
            this.pnlCertificate.Controls.Add(this.groupBox1);
            this.pnlCertificate.ForeColor = System.Drawing.Color.Black;
            this.pnlCertificate.Name = "pnlCertificate";
            // 
            // btnApplySetup
            // 
            this.btnApplySetup.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.btnApplySetup, "btnApplySetup");
            this.btnApplySetup.Name = "btnApplySetup";
            this.btnApplySetup.UseVisualStyleBackColor = true;
            this.btnApplySetup.Click += new System.EventHandler(this.btnApplySetup_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnGenerate
            // 
            this.btnGenerate.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.btnGenerate, "btnGenerate");
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AdvancedAuthorizationSettings
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlCertificate);
            this.Controls.Add(this.cbxEnableAdvanced);
            this.DoubleBuffered = true;
            this.Icon = global::paConsole.UI.Properties.Resources.Zalrivio;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedAuthorizationSettings";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.panelEx1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlCertificate.ResumeLayout(false);
            this.pnlCertificate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel7;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnSave;
        private DevComponents.DotNetBar.ButtonX btnApply;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel16;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.CheckBox cbxEnableAdvanced;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblIssuedDate;
        private System.Windows.Forms.Label lblIssuedTo;
        private System.Windows.Forms.Label lblIssuedBy;
        private System.Windows.Forms.Panel pnlCertificate;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnApplySetup;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblIssueDateValue;
        private System.Windows.Forms.Label lblIssueByValue;
        private System.Windows.Forms.Label lblIssueToValue;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
