namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    partial class WizardCreateUserControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardCreateUserControl));
            this.pnlBkg = new DevComponents.DotNetBar.PanelEx();
            this.stAvailableName = new DevComponents.DotNetBar.SuperTooltip();
            this.stNotAvailableName = new DevComponents.DotNetBar.SuperTooltip();
            this.hideTimerNameAvailable = new System.Windows.Forms.Timer(this.components);
            this.hideTimerNameNotAvailable = new System.Windows.Forms.Timer(this.components);
            this.hideTimerMailAvailable = new System.Windows.Forms.Timer(this.components);
            this.hideTimerMailNotAvailable = new System.Windows.Forms.Timer(this.components);
            this.stAvailableMail = new DevComponents.DotNetBar.SuperTooltip();
            this.stNotAvailableMail = new DevComponents.DotNetBar.SuperTooltip();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.backGroundPanel1 = new BackGroundPanel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.pnlFillBottom = new System.Windows.Forms.sxTransparentPanel();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.panel2 = new System.Windows.Forms.Panel();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnSignup = new DevComponents.DotNetBar.ButtonX();
            this.txtNewUserName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtNewPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX10 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.txtSurname = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblCheckEmail = new DevComponents.DotNetBar.LabelX();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.txtGivenName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtNewPasswordValidation = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.lblCheckName = new DevComponents.DotNetBar.LabelX();
            this.txtEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.pnlBkg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.backGroundPanel1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.pnlFillBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBkg
            // 
            this.pnlBkg.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBkg.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlBkg.Controls.Add(this.backGroundPanel1);
            this.pnlBkg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBkg.Location = new System.Drawing.Point(0, 0);
            this.pnlBkg.Name = "pnlBkg";
            this.pnlBkg.Size = new System.Drawing.Size(1011, 678);
            this.pnlBkg.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBkg.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBkg.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBkg.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBkg.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBkg.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBkg.Style.GradientAngle = 90;
            this.pnlBkg.TabIndex = 0;
            // 
            // stAvailableName
            // 
            this.stAvailableName.Enabled = false;
            this.stAvailableName.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.stAvailableName.ShowTooltipForFocusedControl = false;
            // 
            // stNotAvailableName
            // 
            this.stNotAvailableName.Enabled = false;
            this.stNotAvailableName.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.stNotAvailableName.ShowTooltipForFocusedControl = false;
            // 
            // hideTimerNameAvailable
            // 
            this.hideTimerNameAvailable.Interval = 5000;
            this.hideTimerNameAvailable.Tick += new System.EventHandler(this.hideTimerNameAvailable_Tick);
            // 
            // hideTimerNameNotAvailable
            // 
            this.hideTimerNameNotAvailable.Interval = 5000;
            this.hideTimerNameNotAvailable.Tick += new System.EventHandler(this.hideTimerNameNotAvailable_Tick);
            // 
            // hideTimerMailAvailable
            // 
            this.hideTimerMailAvailable.Interval = 5000;
            this.hideTimerMailAvailable.Tick += new System.EventHandler(this.hideTimerMailAvailable_Tick);
            // 
            // hideTimerMailNotAvailable
            // 
            this.hideTimerMailNotAvailable.Interval = 5000;
            this.hideTimerMailNotAvailable.Tick += new System.EventHandler(this.hideTimerMailNotAvailable_Tick);
            // 
            // stAvailableMail
            // 
            this.stAvailableMail.AntiAlias = false;
            this.stAvailableMail.Enabled = false;
            this.stAvailableMail.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.stAvailableMail.ShowTooltipForFocusedControl = false;
            // 
            // stNotAvailableMail
            // 
            this.stNotAvailableMail.Enabled = false;
            this.stNotAvailableMail.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.stNotAvailableMail.ShowTooltipForFocusedControl = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // backGroundPanel1
            // 
            this.backGroundPanel1.Controls.Add(this.transparentTableLayoutPanel1);
            this.backGroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backGroundPanel1.Image = global::paConsole.UI.Properties.Resources.Right_Upper_Corner;
            this.backGroundPanel1.Location = new System.Drawing.Point(0, 0);
            this.backGroundPanel1.Name = "backGroundPanel1";
            this.backGroundPanel1.Size = new System.Drawing.Size(1011, 678);
            this.backGroundPanel1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1011F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Controls.Add(this.pnlFillBottom, 1, 1);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(3, 182);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 497F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1008, 493);
            this.transparentTableLayoutPanel1.TabIndex = 4;
            // 
            // pnlFillBottom
            // 
            this.pnlFillBottom.Controls.Add(this.buttonX1);
            this.pnlFillBottom.Controls.Add(this.labelX1);
            this.pnlFillBottom.Controls.Add(this.panel2);
            this.pnlFillBottom.Controls.Add(this.waitControl);
            this.pnlFillBottom.Controls.Add(this.btnSignup);
            this.pnlFillBottom.Controls.Add(this.txtNewUserName);
            this.pnlFillBottom.Controls.Add(this.txtNewPassword);
            this.pnlFillBottom.Controls.Add(this.labelX10);
            this.pnlFillBottom.Controls.Add(this.labelX5);
            this.pnlFillBottom.Controls.Add(this.txtSurname);
            this.pnlFillBottom.Controls.Add(this.lblCheckEmail);
            this.pnlFillBottom.Controls.Add(this.labelX8);
            this.pnlFillBottom.Controls.Add(this.labelX4);
            this.pnlFillBottom.Controls.Add(this.labelX7);
            this.pnlFillBottom.Controls.Add(this.labelX9);
            this.pnlFillBottom.Controls.Add(this.txtGivenName);
            this.pnlFillBottom.Controls.Add(this.txtNewPasswordValidation);
            this.pnlFillBottom.Controls.Add(this.labelX6);
            this.pnlFillBottom.Controls.Add(this.lblCheckName);
            this.pnlFillBottom.Controls.Add(this.txtEmail);
            this.pnlFillBottom.Controls.Add(this.labelX3);
            this.pnlFillBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFillBottom.Location = new System.Drawing.Point(2, 1);
            this.pnlFillBottom.Name = "pnlFillBottom";
            this.pnlFillBottom.Size = new System.Drawing.Size(1005, 491);
            this.pnlFillBottom.TabIndex = 3;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX1.Location = new System.Drawing.Point(635, 263);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(104, 23);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.TabIndex = 32;
            this.buttonX1.Text = "Privacy Policy";
            this.buttonX1.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelX1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX1.Location = new System.Drawing.Point(392, 354);
            this.labelX1.Margin = new System.Windows.Forms.Padding(2);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(220, 19);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.labelX1.TabIndex = 7;
            this.labelX1.Text = "   I already have a ZalriVio account";
            this.labelX1.Click += new System.EventHandler(this.labelX1_Click);
            // 
            // panel2
            // 
            this.panel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Location = new System.Drawing.Point(615, 30);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.panel2.Size = new System.Drawing.Size(1, 350);
            this.panel2.TabIndex = 8;
            // 
            // waitControl
            // 
            this.waitControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.waitControl.BackgroundStyle.Class = "";
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.Location = new System.Drawing.Point(575, 279);
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 68);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.waitControl.TabIndex = 25;
            this.waitControl.Visible = false;
            // 
            // btnSignup
            // 
            this.btnSignup.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSignup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSignup.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnSignup.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnSignup.Image = global::paConsole.UI.Properties.Resources.Sign_In_Button;
            this.btnSignup.Location = new System.Drawing.Point(399, 279);
            this.btnSignup.Name = "btnSignup";
            this.btnSignup.PressedImage = global::paConsole.UI.Properties.Resources.Sign_In_Button_Pressed;
            this.btnSignup.Size = new System.Drawing.Size(170, 70);
            this.btnSignup.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnSignup.TabIndex = 6;
            this.btnSignup.Click += new System.EventHandler(this.btnSignup_Click);
            // 
            // txtNewUserName
            // 
            this.txtNewUserName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtNewUserName.Border.Class = "TextBoxBorder";
            this.txtNewUserName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewUserName.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewUserName.Location = new System.Drawing.Point(147, 68);
            this.txtNewUserName.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewUserName.Name = "txtNewUserName";
            this.txtNewUserName.Size = new System.Drawing.Size(345, 23);
            this.stNotAvailableName.SetSuperTooltip(this.txtNewUserName, new DevComponents.DotNetBar.SuperTooltipInfo("Account name", "", "Account name is already in use", global::paConsole.UI.Properties.Resources.CertEnrollUI_212, null, DevComponents.DotNetBar.eTooltipColor.Red));
            this.stAvailableName.SetSuperTooltip(this.txtNewUserName, new DevComponents.DotNetBar.SuperTooltipInfo("Account name", "", "Account name is available", global::paConsole.UI.Properties.Resources.CertEnrollUI_211, null, DevComponents.DotNetBar.eTooltipColor.System));
            this.txtNewUserName.TabIndex = 0;
            this.txtNewUserName.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtNewUserName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtNewPassword.Border.Class = "TextBoxBorder";
            this.txtNewPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewPassword.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewPassword.Location = new System.Drawing.Point(147, 192);
            this.txtNewPassword.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.PasswordChar = '*';
            this.txtNewPassword.Size = new System.Drawing.Size(345, 23);
            this.txtNewPassword.TabIndex = 4;
            this.txtNewPassword.UseSystemPasswordChar = true;
            this.txtNewPassword.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtNewPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // labelX10
            // 
            this.labelX10.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX10.BackgroundStyle.Class = "";
            this.labelX10.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX10.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX10.Location = new System.Drawing.Point(635, 41);
            this.labelX10.Margin = new System.Windows.Forms.Padding(2);
            this.labelX10.Name = "labelX10";
            this.labelX10.Size = new System.Drawing.Size(342, 228);
            this.labelX10.TabIndex = 31;
            this.labelX10.Text = resources.GetString("labelX10.Text");
            this.labelX10.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX10.WordWrap = true;
            // 
            // labelX5
            // 
            this.labelX5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX5.BackgroundStyle.Class = "";
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX5.Location = new System.Drawing.Point(19, 133);
            this.labelX5.Margin = new System.Windows.Forms.Padding(2);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(124, 20);
            this.labelX5.TabIndex = 13;
            this.labelX5.Text = "First Name:";
            // 
            // txtSurname
            // 
            this.txtSurname.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSurname.Border.Class = "TextBoxBorder";
            this.txtSurname.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSurname.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtSurname.Location = new System.Drawing.Point(147, 161);
            this.txtSurname.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtSurname.Name = "txtSurname";
            this.txtSurname.Size = new System.Drawing.Size(345, 23);
            this.txtSurname.TabIndex = 3;
            this.txtSurname.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtSurname.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // lblCheckEmail
            // 
            this.lblCheckEmail.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblCheckEmail.BackgroundStyle.Class = "";
            this.lblCheckEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCheckEmail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCheckEmail.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCheckEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.lblCheckEmail.Location = new System.Drawing.Point(499, 101);
            this.lblCheckEmail.Margin = new System.Windows.Forms.Padding(2);
            this.lblCheckEmail.Name = "lblCheckEmail";
            this.lblCheckEmail.Size = new System.Drawing.Size(96, 20);
            this.lblCheckEmail.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.lblCheckEmail.TabIndex = 3;
            this.lblCheckEmail.Text = "Check Availability";
            this.lblCheckEmail.Click += new System.EventHandler(this.lblCheckEmail_Click);
            // 
            // labelX8
            // 
            this.labelX8.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX8.BackgroundStyle.Class = "";
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX8.Location = new System.Drawing.Point(19, 225);
            this.labelX8.Margin = new System.Windows.Forms.Padding(2);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(124, 20);
            this.labelX8.TabIndex = 10;
            this.labelX8.Text = "Re-enter Password:";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX4.Location = new System.Drawing.Point(19, 102);
            this.labelX4.Margin = new System.Windows.Forms.Padding(2);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(124, 20);
            this.labelX4.TabIndex = 12;
            this.labelX4.Text = "Email:";
            // 
            // labelX7
            // 
            this.labelX7.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX7.BackgroundStyle.Class = "";
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX7.Location = new System.Drawing.Point(19, 194);
            this.labelX7.Margin = new System.Windows.Forms.Padding(2);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(124, 20);
            this.labelX7.TabIndex = 9;
            this.labelX7.Text = "Password:";
            // 
            // labelX9
            // 
            this.labelX9.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX9.BackgroundStyle.Class = "";
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX9.Location = new System.Drawing.Point(15, 26);
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(128, 26);
            this.labelX9.TabIndex = 24;
            this.labelX9.Text = "Sign up";
            // 
            // txtGivenName
            // 
            this.txtGivenName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtGivenName.Border.Class = "TextBoxBorder";
            this.txtGivenName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtGivenName.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtGivenName.Location = new System.Drawing.Point(147, 130);
            this.txtGivenName.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtGivenName.Name = "txtGivenName";
            this.txtGivenName.Size = new System.Drawing.Size(345, 23);
            this.txtGivenName.TabIndex = 2;
            this.txtGivenName.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtGivenName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // txtNewPasswordValidation
            // 
            this.txtNewPasswordValidation.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtNewPasswordValidation.Border.Class = "TextBoxBorder";
            this.txtNewPasswordValidation.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNewPasswordValidation.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtNewPasswordValidation.Location = new System.Drawing.Point(147, 223);
            this.txtNewPasswordValidation.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtNewPasswordValidation.Name = "txtNewPasswordValidation";
            this.txtNewPasswordValidation.PasswordChar = '*';
            this.txtNewPasswordValidation.Size = new System.Drawing.Size(345, 23);
            this.txtNewPasswordValidation.TabIndex = 5;
            this.txtNewPasswordValidation.UseSystemPasswordChar = true;
            this.txtNewPasswordValidation.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtNewPasswordValidation.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // labelX6
            // 
            this.labelX6.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX6.BackgroundStyle.Class = "";
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX6.Location = new System.Drawing.Point(19, 163);
            this.labelX6.Margin = new System.Windows.Forms.Padding(2);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(124, 20);
            this.labelX6.TabIndex = 8;
            this.labelX6.Text = "Last Name:";
            // 
            // lblCheckName
            // 
            this.lblCheckName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblCheckName.BackgroundStyle.Class = "";
            this.lblCheckName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCheckName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCheckName.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCheckName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.lblCheckName.Location = new System.Drawing.Point(499, 70);
            this.lblCheckName.Margin = new System.Windows.Forms.Padding(2);
            this.lblCheckName.Name = "lblCheckName";
            this.lblCheckName.Size = new System.Drawing.Size(96, 20);
            this.lblCheckName.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.lblCheckName.TabIndex = 1;
            this.lblCheckName.Text = "Check Availability";
            this.lblCheckName.Click += new System.EventHandler(this.lblCheckName_Click);
            // 
            // txtEmail
            // 
            this.txtEmail.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtEmail.Border.Class = "TextBoxBorder";
            this.txtEmail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtEmail.Font = new System.Drawing.Font("Arial", 10.2F);
            this.txtEmail.Location = new System.Drawing.Point(147, 99);
            this.txtEmail.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(345, 23);
            this.stAvailableMail.SetSuperTooltip(this.txtEmail, new DevComponents.DotNetBar.SuperTooltipInfo("E-mail address", "", "E-mail address is available", global::paConsole.UI.Properties.Resources.CertEnrollUI_211, null, DevComponents.DotNetBar.eTooltipColor.System));
            this.stNotAvailableMail.SetSuperTooltip(this.txtEmail, new DevComponents.DotNetBar.SuperTooltipInfo("E-mail address", "", "E-mail address is already in use", global::paConsole.UI.Properties.Resources.CertEnrollUI_212, null, DevComponents.DotNetBar.eTooltipColor.Red));
            this.txtEmail.TabIndex = 1;
            this.txtEmail.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.txtEmail.KeyUp += new System.Windows.Forms.KeyEventHandler(this.InputControlKeyUp);
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX3.Location = new System.Drawing.Point(19, 71);
            this.labelX3.Margin = new System.Windows.Forms.Padding(2);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(124, 20);
            this.labelX3.TabIndex = 11;
            this.labelX3.Text = "User Name:";
            // 
            // WizardCreateUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlBkg);
            this.Name = "WizardCreateUserControl";
            this.Size = new System.Drawing.Size(1011, 678);
            this.pnlBkg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.backGroundPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.pnlFillBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.PanelEx pnlBkg;
        private BackGroundPanel backGroundPanel1;
        private System.Windows.Forms.Panel panel2;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSurname;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtGivenName;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.TextBoxX txtEmail;
        private DevComponents.DotNetBar.LabelX lblCheckEmail;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewUserName;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX lblCheckName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNewPasswordValidation;
        private DevComponents.DotNetBar.ButtonX btnSignup;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.SuperTooltip stAvailableName;
        private DevComponents.DotNetBar.SuperTooltip stNotAvailableName;
        private System.Windows.Forms.Timer hideTimerNameAvailable;
        private System.Windows.Forms.Timer hideTimerNameNotAvailable;
        private System.Windows.Forms.Timer hideTimerMailAvailable;
        private System.Windows.Forms.Timer hideTimerMailNotAvailable;
        private DevComponents.DotNetBar.SuperTooltip stAvailableMail;
        private DevComponents.DotNetBar.SuperTooltip stNotAvailableMail;
        private DevComponents.DotNetBar.LabelX labelX10;
        private System.Windows.Forms.sxTransparentPanel pnlFillBottom;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX buttonX1;
    }
}
