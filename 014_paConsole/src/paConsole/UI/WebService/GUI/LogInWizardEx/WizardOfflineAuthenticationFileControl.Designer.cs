using System.Windows.Forms;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    partial class WizardOfflineAuthenticationFileControl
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
            this.pnlBkg = new DevComponents.DotNetBar.PanelEx();
            this.backGroundPanel1 = new BackGroundPanel();
            this.transparentTableLayoutPanel3 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.panel1 = new sxTransparentPanel();
            this.grpUserSettings = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.labelX11 = new DevComponents.DotNetBar.LabelX();
            this.txtNewPasswordValidation = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtNewPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.groupOrganizationSize = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.cb500to1000 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbMorethan1000 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cb100to500 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cb100 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtActivationCode = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtNewOrg = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtSurname = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.txtEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.txtGivenName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.txtUserName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX10 = new DevComponents.DotNetBar.LabelX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnSaveRequestAs = new DevComponents.DotNetBar.ButtonX();
            this.btnEmailRequestNow = new DevComponents.DotNetBar.ButtonX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.lblGoOfflineLogin = new DevComponents.DotNetBar.LabelX();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.pnlBkg.SuspendLayout();
            this.backGroundPanel1.SuspendLayout();
            this.transparentTableLayoutPanel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grpUserSettings.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.groupOrganizationSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBkg
            // 
            this.pnlBkg.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBkg.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.pnlBkg.Controls.Add(this.backGroundPanel1);
            this.pnlBkg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBkg.Location = new System.Drawing.Point(0, 0);
            this.pnlBkg.Name = "pnlBkg";
            this.pnlBkg.Size = new System.Drawing.Size(1011, 685);
            this.pnlBkg.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBkg.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBkg.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBkg.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBkg.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBkg.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBkg.Style.GradientAngle = 90;
            this.pnlBkg.TabIndex = 0;
            // 
            // backGroundPanel1
            // 
            this.backGroundPanel1.Controls.Add(this.transparentTableLayoutPanel3);
            this.backGroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backGroundPanel1.Image = paConsole.UI.Properties.Resources.Right_Upper_Corner;
            this.backGroundPanel1.Location = new System.Drawing.Point(0, 0);
            this.backGroundPanel1.Name = "backGroundPanel1";
            this.backGroundPanel1.Size = new System.Drawing.Size(1011, 685);
            this.backGroundPanel1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel3
            // 
            this.transparentTableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.transparentTableLayoutPanel3.ColumnCount = 3;
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1005F));
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel3.Controls.Add(this.panel1, 1, 1);
            this.transparentTableLayoutPanel3.Location = new System.Drawing.Point(3, 185);
            this.transparentTableLayoutPanel3.Name = "transparentTableLayoutPanel3";
            this.transparentTableLayoutPanel3.RowCount = 3;
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 497F));
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel3.Size = new System.Drawing.Size(1005, 497);
            this.transparentTableLayoutPanel3.TabIndex = 10;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grpUserSettings);
            this.panel1.Controls.Add(this.labelX9);
            this.panel1.Controls.Add(this.btnSaveRequestAs);
            this.panel1.Controls.Add(this.btnEmailRequestNow);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.lblGoOfflineLogin);
            this.panel1.Controls.Add(this.textBoxX1);
            this.panel1.Controls.Add(this.labelX2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(999, 491);
            this.panel1.TabIndex = 14;
            // 
            // grpUserSettings
            // 
            this.grpUserSettings.CanvasColor = System.Drawing.SystemColors.Control;
            this.grpUserSettings.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.grpUserSettings.Controls.Add(this.transparentTableLayoutPanel1);
            this.grpUserSettings.DrawTitleBox = false;
            this.grpUserSettings.Font = new System.Drawing.Font("Arial Narrow", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpUserSettings.Location = new System.Drawing.Point(113, 28);
            this.grpUserSettings.Name = "grpUserSettings";
            this.grpUserSettings.Size = new System.Drawing.Size(781, 339);
            this.grpUserSettings.Style.BackColor = System.Drawing.Color.Transparent;
            this.grpUserSettings.Style.BackColor2 = System.Drawing.Color.Transparent;
            this.grpUserSettings.Style.BackColorGradientAngle = 90;
            this.grpUserSettings.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpUserSettings.Style.BorderBottomWidth = 1;
            this.grpUserSettings.Style.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.grpUserSettings.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpUserSettings.Style.BorderLeftWidth = 1;
            this.grpUserSettings.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpUserSettings.Style.BorderRightWidth = 1;
            this.grpUserSettings.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpUserSettings.Style.BorderTopWidth = 1;
            this.grpUserSettings.Style.Class = "";
            this.grpUserSettings.Style.CornerDiameter = 4;
            this.grpUserSettings.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpUserSettings.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpUserSettings.Style.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.grpUserSettings.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpUserSettings.StyleMouseDown.Class = "";
            this.grpUserSettings.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpUserSettings.StyleMouseOver.Class = "";
            this.grpUserSettings.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpUserSettings.TabIndex = 36;
            this.grpUserSettings.Text = "Request Details";
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 182F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX11, 1, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtNewPasswordValidation, 2, 7);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtNewPassword, 2, 6);
            this.transparentTableLayoutPanel1.Controls.Add(this.groupOrganizationSize, 2, 8);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtActivationCode, 2, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtNewOrg, 2, 4);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtSurname, 2, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX4, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtEmail, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX5, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtGivenName, 2, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX6, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX3, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtUserName, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX7, 1, 6);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX8, 1, 7);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 1, 4);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX10, 1, 8);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 10;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(775, 313);
            this.transparentTableLayoutPanel1.TabIndex = 26;
            // 
            // labelX11
            // 
            this.labelX11.BackgroundStyle.Class = "";
            this.labelX11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX11.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX11.Location = new System.Drawing.Point(10, 127);
            this.labelX11.Margin = new System.Windows.Forms.Padding(2);
            this.labelX11.Name = "labelX11";
            this.labelX11.Size = new System.Drawing.Size(178, 21);
            this.labelX11.TabIndex = 45;
            this.labelX11.Text = "Activation Code(Optional):";
            // 
            // txtNewPasswordValidation
            // 
            this.txtNewPasswordValidation.Border.Class = "TextBoxBorder";
            this.txtNewPasswordValidation.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewPasswordValidation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNewPasswordValidation.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewPasswordValidation.Location = new System.Drawing.Point(192, 175);
            this.txtNewPasswordValidation.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewPasswordValidation.Name = "txtNewPasswordValidation";
            this.txtNewPasswordValidation.Size = new System.Drawing.Size(563, 23);
            this.txtNewPasswordValidation.TabIndex = 7;
            this.txtNewPasswordValidation.UseSystemPasswordChar = true;
            this.txtNewPasswordValidation.TextChanged += new System.EventHandler(this.txtNewPasswordValidation_TextChanged);
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.Border.Class = "TextBoxBorder";
            this.txtNewPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNewPassword.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewPassword.Location = new System.Drawing.Point(192, 150);
            this.txtNewPassword.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.Size = new System.Drawing.Size(563, 23);
            this.txtNewPassword.TabIndex = 6;
            this.txtNewPassword.UseSystemPasswordChar = true;
            this.txtNewPassword.TextChanged += new System.EventHandler(this.txtNewPassword_TextChanged);
            // 
            // groupOrganizationSize
            // 
            this.groupOrganizationSize.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupOrganizationSize.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupOrganizationSize.Controls.Add(this.cb500to1000);
            this.groupOrganizationSize.Controls.Add(this.cbMorethan1000);
            this.groupOrganizationSize.Controls.Add(this.cb100to500);
            this.groupOrganizationSize.Controls.Add(this.cb100);
            this.groupOrganizationSize.Location = new System.Drawing.Point(193, 203);
            this.groupOrganizationSize.Name = "groupOrganizationSize";
            this.groupOrganizationSize.Size = new System.Drawing.Size(194, 98);
            this.groupOrganizationSize.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.groupOrganizationSize.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.groupOrganizationSize.Style.BackColorGradientAngle = 90;
            this.groupOrganizationSize.Style.BorderBottomWidth = 1;
            this.groupOrganizationSize.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupOrganizationSize.Style.BorderLeftWidth = 1;
            this.groupOrganizationSize.Style.BorderRightWidth = 1;
            this.groupOrganizationSize.Style.BorderTopWidth = 1;
            this.groupOrganizationSize.Style.Class = "";
            this.groupOrganizationSize.Style.CornerDiameter = 4;
            this.groupOrganizationSize.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupOrganizationSize.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupOrganizationSize.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupOrganizationSize.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupOrganizationSize.StyleMouseDown.Class = "";
            this.groupOrganizationSize.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupOrganizationSize.StyleMouseOver.Class = "";
            this.groupOrganizationSize.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupOrganizationSize.TabIndex = 7;
            // 
            // cb500to1000
            // 
            this.cb500to1000.BackgroundStyle.Class = "";
            this.cb500to1000.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cb500to1000.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cb500to1000.FocusCuesEnabled = false;
            this.cb500to1000.Font = new System.Drawing.Font("Arial", 10.2F);
            this.cb500to1000.Location = new System.Drawing.Point(9, 46);
            this.cb500to1000.Name = "cb500to1000";
            this.cb500to1000.Size = new System.Drawing.Size(145, 26);
            this.cb500to1000.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cb500to1000.TabIndex = 2;
            this.cb500to1000.Text = "500 to 1000";
            this.cb500to1000.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.cb500to1000.CheckedChanged += new System.EventHandler(this.cb500to1000_CheckedChanged);
            // 
            // cbMorethan1000
            // 
            this.cbMorethan1000.BackgroundStyle.Class = "";
            this.cbMorethan1000.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbMorethan1000.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbMorethan1000.FocusCuesEnabled = false;
            this.cbMorethan1000.Font = new System.Drawing.Font("Arial", 10.2F);
            this.cbMorethan1000.Location = new System.Drawing.Point(9, 68);
            this.cbMorethan1000.Name = "cbMorethan1000";
            this.cbMorethan1000.Size = new System.Drawing.Size(145, 26);
            this.cbMorethan1000.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cbMorethan1000.TabIndex = 3;
            this.cbMorethan1000.Text = "More than 1000";
            this.cbMorethan1000.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.cbMorethan1000.CheckedChanged += new System.EventHandler(this.cbMorethan1000_CheckedChanged);
            // 
            // cb100to500
            // 
            this.cb100to500.BackgroundStyle.Class = "";
            this.cb100to500.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cb100to500.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cb100to500.FocusCuesEnabled = false;
            this.cb100to500.Font = new System.Drawing.Font("Arial", 10.2F);
            this.cb100to500.Location = new System.Drawing.Point(9, 24);
            this.cb100to500.Name = "cb100to500";
            this.cb100to500.Size = new System.Drawing.Size(145, 26);
            this.cb100to500.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cb100to500.TabIndex = 1;
            this.cb100to500.Text = "100 to 500";
            this.cb100to500.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.cb100to500.CheckedChanged += new System.EventHandler(this.cb100to500_CheckedChanged);
            // 
            // cb100
            // 
            this.cb100.BackgroundStyle.Class = "";
            this.cb100.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cb100.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cb100.FocusCuesEnabled = false;
            this.cb100.Font = new System.Drawing.Font("Arial", 10.2F);
            this.cb100.Location = new System.Drawing.Point(9, 3);
            this.cb100.Name = "cb100";
            this.cb100.Size = new System.Drawing.Size(145, 25);
            this.cb100.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cb100.TabIndex = 0;
            this.cb100.Text = "Up to 100";
            this.cb100.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.cb100.CheckedChanged += new System.EventHandler(this.cb100_CheckedChanged);
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.Border.Class = "TextBoxBorder";
            this.txtActivationCode.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtActivationCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtActivationCode.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtActivationCode.Location = new System.Drawing.Point(192, 125);
            this.txtActivationCode.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.Size = new System.Drawing.Size(563, 23);
            this.txtActivationCode.TabIndex = 5;
            // 
            // txtNewOrg
            // 
            this.txtNewOrg.Border.Class = "TextBoxBorder";
            this.txtNewOrg.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewOrg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNewOrg.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewOrg.Location = new System.Drawing.Point(192, 100);
            this.txtNewOrg.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewOrg.Name = "txtNewOrg";
            this.txtNewOrg.Size = new System.Drawing.Size(563, 23);
            this.txtNewOrg.TabIndex = 4;
            this.txtNewOrg.TextChanged += new System.EventHandler(this.txtNewOrg_TextChanged);
            // 
            // txtSurname
            // 
            this.txtSurname.Border.Class = "TextBoxBorder";
            this.txtSurname.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSurname.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSurname.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtSurname.Location = new System.Drawing.Point(192, 75);
            this.txtSurname.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtSurname.Name = "txtSurname";
            this.txtSurname.Size = new System.Drawing.Size(563, 23);
            this.txtSurname.TabIndex = 3;
            this.txtSurname.TextChanged += new System.EventHandler(this.txtSurname_TextChanged);
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX4.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX4.Location = new System.Drawing.Point(10, 27);
            this.labelX4.Margin = new System.Windows.Forms.Padding(2);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(178, 21);
            this.labelX4.TabIndex = 24;
            this.labelX4.Text = "Email:";
            // 
            // txtEmail
            // 
            this.txtEmail.Border.Class = "TextBoxBorder";
            this.txtEmail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEmail.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtEmail.Location = new System.Drawing.Point(192, 25);
            this.txtEmail.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(563, 23);
            this.txtEmail.TabIndex = 1;
            this.txtEmail.TextChanged += new System.EventHandler(this.txtEmail_TextChanged);
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.Class = "";
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX5.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX5.Location = new System.Drawing.Point(10, 52);
            this.labelX5.Margin = new System.Windows.Forms.Padding(2);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(178, 21);
            this.labelX5.TabIndex = 25;
            this.labelX5.Text = "First Name:";
            // 
            // txtGivenName
            // 
            this.txtGivenName.Border.Class = "TextBoxBorder";
            this.txtGivenName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtGivenName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtGivenName.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtGivenName.Location = new System.Drawing.Point(192, 50);
            this.txtGivenName.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtGivenName.Name = "txtGivenName";
            this.txtGivenName.Size = new System.Drawing.Size(563, 23);
            this.txtGivenName.TabIndex = 2;
            this.txtGivenName.TextChanged += new System.EventHandler(this.txtGivenName_TextChanged);
            // 
            // labelX6
            // 
            this.labelX6.BackgroundStyle.Class = "";
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX6.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX6.Location = new System.Drawing.Point(10, 77);
            this.labelX6.Margin = new System.Windows.Forms.Padding(2);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(178, 21);
            this.labelX6.TabIndex = 20;
            this.labelX6.Text = "Last Name:";
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX3.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX3.Location = new System.Drawing.Point(10, 2);
            this.labelX3.Margin = new System.Windows.Forms.Padding(2);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(178, 21);
            this.labelX3.TabIndex = 0;
            this.labelX3.Text = "User Name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Border.Class = "TextBoxBorder";
            this.txtUserName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUserName.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtUserName.Location = new System.Drawing.Point(192, 0);
            this.txtUserName.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(563, 23);
            this.txtUserName.TabIndex = 0;
            this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
            // 
            // labelX7
            // 
            this.labelX7.BackgroundStyle.Class = "";
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX7.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX7.Location = new System.Drawing.Point(10, 152);
            this.labelX7.Margin = new System.Windows.Forms.Padding(2);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(178, 21);
            this.labelX7.TabIndex = 21;
            this.labelX7.Text = "Password:";
            // 
            // labelX8
            // 
            this.labelX8.BackgroundStyle.Class = "";
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX8.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX8.Location = new System.Drawing.Point(10, 177);
            this.labelX8.Margin = new System.Windows.Forms.Padding(2);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(178, 21);
            this.labelX8.TabIndex = 22;
            this.labelX8.Text = "Re-enter Password:";
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX1.Location = new System.Drawing.Point(10, 102);
            this.labelX1.Margin = new System.Windows.Forms.Padding(2);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(178, 21);
            this.labelX1.TabIndex = 39;
            this.labelX1.Text = "Organization Name:";
            // 
            // labelX10
            // 
            this.labelX10.BackgroundStyle.Class = "";
            this.labelX10.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX10.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX10.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX10.Location = new System.Drawing.Point(10, 202);
            this.labelX10.Margin = new System.Windows.Forms.Padding(2);
            this.labelX10.Name = "labelX10";
            this.labelX10.Size = new System.Drawing.Size(178, 29);
            this.labelX10.TabIndex = 44;
            this.labelX10.Text = "Number of employees:";
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.Class = "";
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX9.Location = new System.Drawing.Point(318, 2);
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(483, 29);
            this.labelX9.TabIndex = 0;
            this.labelX9.Text = "Enter your details in the following form";
            // 
            // btnSaveRequestAs
            // 
            this.btnSaveRequestAs.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSaveRequestAs.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnSaveRequestAs.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnSaveRequestAs.Location = new System.Drawing.Point(420, 438);
            this.btnSaveRequestAs.Name = "btnSaveRequestAs";
            this.btnSaveRequestAs.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnSaveRequestAs.Size = new System.Drawing.Size(134, 43);
            this.btnSaveRequestAs.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnSaveRequestAs.TabIndex = 2;
            this.btnSaveRequestAs.Text = "&Save Request As...";
            this.btnSaveRequestAs.Click += new System.EventHandler(this.btnSaveRequestAs_Click);
            // 
            // btnEmailRequestNow
            // 
            this.btnEmailRequestNow.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEmailRequestNow.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnEmailRequestNow.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnEmailRequestNow.Location = new System.Drawing.Point(280, 438);
            this.btnEmailRequestNow.Name = "btnEmailRequestNow";
            this.btnEmailRequestNow.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnEmailRequestNow.Size = new System.Drawing.Size(134, 43);
            this.btnEmailRequestNow.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnEmailRequestNow.TabIndex = 1;
            this.btnEmailRequestNow.Text = "E-&mail Request Now...";
            this.btnEmailRequestNow.Click += new System.EventHandler(this.btnEmailRequestNow_Click);
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = paConsole.UI.Properties.Resources.Logout;
            this.btnExit.Location = new System.Drawing.Point(560, 438);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(134, 43);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "&Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblGoOfflineLogin
            // 
            this.lblGoOfflineLogin.BackgroundStyle.Class = "";
            this.lblGoOfflineLogin.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGoOfflineLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGoOfflineLogin.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGoOfflineLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.lblGoOfflineLogin.Location = new System.Drawing.Point(559, 2);
            this.lblGoOfflineLogin.Margin = new System.Windows.Forms.Padding(2);
            this.lblGoOfflineLogin.Name = "lblGoOfflineLogin";
            this.lblGoOfflineLogin.PaddingLeft = 20;
            this.lblGoOfflineLogin.Size = new System.Drawing.Size(413, 16);
            this.lblGoOfflineLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.lblGoOfflineLogin.TabIndex = 13;
            this.lblGoOfflineLogin.Text = "Go To Offline Login";
            this.lblGoOfflineLogin.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblGoOfflineLogin.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblGoOfflineLogin.Click += new System.EventHandler(this.lblGoOfflineLogin_Click);
            // 
            // textBoxX1
            // 
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.Location = new System.Drawing.Point(342, 414);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.ReadOnly = true;
            this.textBoxX1.Size = new System.Drawing.Size(263, 20);
            this.textBoxX1.TabIndex = 0;
            this.textBoxX1.Text = "registration@licensing.example";
            this.textBoxX1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX2.Location = new System.Drawing.Point(173, 372);
            this.labelX2.Margin = new System.Windows.Forms.Padding(2);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(650, 46);
            this.labelX2.TabIndex = 12;
            this.labelX2.Text = "If you use E-mail on this computer, click on the \'E-mail request now...\' button.\r\nOtherwise, save the request as a file and send it to the following address:";
            this.labelX2.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "LICENSE-KEY-PLACEHOLDER";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XML Files|*.xml";
            // 
            // WizardOfflineAuthenticationFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlBkg);
            this.Name = "WizardOfflineAuthenticationFileControl";
            this.Size = new System.Drawing.Size(1011, 685);
            this.Load += new System.EventHandler(this.WizardOfflineAuthenticationFileControl_Load);
            this.pnlBkg.ResumeLayout(false);
            this.backGroundPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.grpUserSettings.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.groupOrganizationSize.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlBkg;
        private BackGroundPanel backGroundPanel1;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.Controls.GroupPanel groupOrganizationSize;
        private DevComponents.DotNetBar.Controls.CheckBoxX cb500to1000;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbMorethan1000;
        private DevComponents.DotNetBar.Controls.CheckBoxX cb100to500;
        private DevComponents.DotNetBar.Controls.CheckBoxX cb100;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.ButtonX btnSaveRequestAs;
        private DevComponents.DotNetBar.ButtonX btnEmailRequestNow;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;
        private DevComponents.DotNetBar.LabelX lblGoOfflineLogin;
        private sxTransparentPanel panel1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel3;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private DevComponents.DotNetBar.Controls.GroupPanel grpUserSettings;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewPasswordValidation;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtActivationCode;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewOrg;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSurname;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.Controls.TextBoxX txtEmail;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.Controls.TextBoxX txtGivenName;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.Controls.TextBoxX txtUserName;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX10;
        private DevComponents.DotNetBar.LabelX labelX11;
    }
}
