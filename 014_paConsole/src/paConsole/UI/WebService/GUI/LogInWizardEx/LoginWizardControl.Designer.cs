namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    partial class LoginWizardControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginWizardControl));
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabControl = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel9 = new DevComponents.DotNetBar.TabControlPanel();
            this.btnCreateUser = new DevComponents.DotNetBar.ButtonX();
            this.btnLogin = new DevComponents.DotNetBar.ButtonX();
            this.tabEvaluation = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel5 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardCreateUserControl1 = new WizardCreateUserControl();
            this.tabCreateUser = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardLoginControl1 = new WizardLoginControl();
            this.btnEvaluation = new DevComponents.DotNetBar.ButtonX();
            this.tabLogin = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel4 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardOrganizationControl1 = new WizardOrganizationControl();
            this.tabOrganization = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel8 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardOfflineLoginControl1 = new WizardOfflineLoginControl();
            this.tabOfflineLogin = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardEulaControl1 = new WizardEulaControl();
            this.tabLicenseAggrement = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel3 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardOfflineControl1 = new WizardOfflineControl();
            this.tabOffline = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel7 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardOfflineAuthenticationFileControl1 = new WizardOfflineAuthenticationFileControl();
            this.tabOfflineAuthenticationFile = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabServervUnavailable = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardUnAvailableServerControl1 = new WizardUnAvailableServerControl();
            this.tabServerUnavailable = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel6 = new DevComponents.DotNetBar.TabControlPanel();
            this.wizardCreateOrganizationControl1 = new WizardCreateOrganizationControl();
            this.tabNewOrganization = new DevComponents.DotNetBar.TabItem(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.messagePopup1 = new global::paConsole.UI.MessagePopup.MessagePopup(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabControlPanel9.SuspendLayout();
            this.tabControlPanel5.SuspendLayout();
            this.tabControlPanel1.SuspendLayout();
            this.tabControlPanel4.SuspendLayout();
            this.tabControlPanel8.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            this.tabControlPanel3.SuspendLayout();
            this.tabControlPanel7.SuspendLayout();
            this.tabServervUnavailable.SuspendLayout();
            this.tabControlPanel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "YOUR-LICENSE-KEY";
            // 
            // tabControl
            // 
            this.tabControl.CanReorderTabs = true;
            this.tabControl.Controls.Add(this.tabControlPanel9);
            this.tabControl.Controls.Add(this.tabControlPanel6);
            this.tabControl.Controls.Add(this.tabControlPanel1);
            this.tabControl.Controls.Add(this.tabControlPanel5);
            this.tabControl.Controls.Add(this.tabControlPanel4);
            this.tabControl.Controls.Add(this.tabControlPanel8);
            this.tabControl.Controls.Add(this.tabControlPanel2);
            this.tabControl.Controls.Add(this.tabControlPanel3);
            this.tabControl.Controls.Add(this.tabControlPanel7);
            this.tabControl.Controls.Add(this.tabServervUnavailable);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.MinimumSize = new System.Drawing.Size(775, 523);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl.SelectedTabIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1024, 768);
            this.tabControl.TabIndex = 1;
            this.tabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl.Tabs.Add(this.tabLogin);
            this.tabControl.Tabs.Add(this.tabLicenseAggrement);
            this.tabControl.Tabs.Add(this.tabOffline);
            this.tabControl.Tabs.Add(this.tabOrganization);
            this.tabControl.Tabs.Add(this.tabCreateUser);
            this.tabControl.Tabs.Add(this.tabNewOrganization);
            this.tabControl.Tabs.Add(this.tabServerUnavailable);
            this.tabControl.Tabs.Add(this.tabOfflineAuthenticationFile);
            this.tabControl.Tabs.Add(this.tabOfflineLogin);
            this.tabControl.Tabs.Add(this.tabEvaluation);
            this.tabControl.TabsVisible = false;
            this.tabControl.Text = "tabControl1";
            // 
            // tabControlPanel9
            // 
            this.tabControlPanel9.Controls.Add(this.btnCreateUser);
            this.tabControlPanel9.Controls.Add(this.btnEvaluation);
            this.tabControlPanel9.Controls.Add(this.btnLogin);
            this.tabControlPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel9.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel9.Name = "tabControlPanel9";
            this.tabControlPanel9.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel9.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel9.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel9.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel9.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel9.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel9.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel9.Style.GradientAngle = 90;
            this.tabControlPanel9.TabIndex = 10;
            this.tabControlPanel9.TabItem = this.tabEvaluation;
            // 
            // btnCreateUser
            // 
            this.btnCreateUser.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCreateUser.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCreateUser.Location = new System.Drawing.Point(492, 243);
            this.btnCreateUser.Name = "btnCreateUser";
            this.btnCreateUser.Size = new System.Drawing.Size(277, 55);
            this.btnCreateUser.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCreateUser.TabIndex = 2;
            this.btnCreateUser.Text = "Create User";
            // 
            // btnLogin
            // 
            this.btnLogin.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnLogin.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnLogin.Location = new System.Drawing.Point(492, 160);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(277, 55);
            this.btnLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnLogin.TabIndex = 1;
            this.btnLogin.Text = "Login";
            // 
            // tabEvaluation
            // 
            this.tabEvaluation.AttachedControl = this.tabControlPanel9;
            this.tabEvaluation.Name = "tabEvaluation";
            this.tabEvaluation.Text = "Evaluation";
            // 
            // tabControlPanel5
            // 
            this.tabControlPanel5.Controls.Add(this.wizardCreateUserControl1);
            this.tabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel5.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel5.Name = "tabControlPanel5";
            this.tabControlPanel5.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel5.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel5.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel5.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel5.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel5.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel5.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel5.Style.GradientAngle = 90;
            this.tabControlPanel5.TabIndex = 5;
            this.tabControlPanel5.TabItem = this.tabCreateUser;
            // 
            // wizardCreateUserControl1
            // 
            this.wizardCreateUserControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardCreateUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardCreateUserControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardCreateUserControl1.Name = "wizardCreateUserControl1";
            this.wizardCreateUserControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardCreateUserControl1.TabIndex = 0;
            this.wizardCreateUserControl1.SignupClick += new System.EventHandler(this.wizardLoginControl1_SignupClick);
            this.wizardCreateUserControl1.NameAvailabilityRequest += new System.EventHandler(this.wizardLoginControl1_NameAvailabilityRequest);
            this.wizardCreateUserControl1.EmailAvailabilityRequest += new System.EventHandler(this.wizardLoginControl1_EmailAvailabilityRequest);
            this.wizardCreateUserControl1.AlreadyHaveAccountClicked += new System.EventHandler(this.wizardCreateUserControl1_AlreadyHaveAccountClicked);
            // 
            // tabCreateUser
            // 
            this.tabCreateUser.AttachedControl = this.tabControlPanel5;
            this.tabCreateUser.Name = "tabCreateUser";
            this.tabCreateUser.Text = "tabCreateUser";
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.Controls.Add(this.wizardLoginControl1);
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabLogin;
            // 
            // wizardLoginControl1
            // 
            this.wizardLoginControl1.AutoLogin = false;
            this.wizardLoginControl1.AutoSize = true;
            this.wizardLoginControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardLoginControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardLoginControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardLoginControl1.Name = "wizardLoginControl1";
            this.wizardLoginControl1.NickName = "";
            this.wizardLoginControl1.Password = "";
            this.wizardLoginControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardLoginControl1.TabIndex = 0;
            this.wizardLoginControl1.SignupClick += new System.EventHandler(this.wizardLoginControl1_SignupClick);
            this.wizardLoginControl1.LoginClick += new System.EventHandler(this.wizardLoginControl1_LoginClick);
            this.wizardLoginControl1.GoToOfflineClick += new System.EventHandler(this.wizardLoginControl1_GoToOfflineClick);
            this.wizardLoginControl1.ForgotPasswordClicked += new System.EventHandler(this.wizardLoginControl1_ForgotPasswordClicked);
            this.wizardLoginControl1.CreateNewAccount += new System.EventHandler(this.wizardLoginControl1_CreateNewAccount);
            // 
            // btnEvaluation
            // 
            this.btnEvaluation.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEvaluation.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnEvaluation.Location = new System.Drawing.Point(492, 77);
            this.btnEvaluation.Name = "btnEvaluation";
            this.btnEvaluation.Size = new System.Drawing.Size(277, 55);
            this.btnEvaluation.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnEvaluation.TabIndex = 0;
            this.btnEvaluation.Text = "Evaluation Mode";
            this.btnEvaluation.Click += new System.EventHandler(this.btnEvaluation_Click);
            // 
            // tabLogin
            // 
            this.tabLogin.AttachedControl = this.tabControlPanel1;
            this.tabLogin.Name = "tabLogin";
            this.tabLogin.Text = "Login";
            // 
            // tabControlPanel4
            // 
            this.tabControlPanel4.Controls.Add(this.wizardOrganizationControl1);
            this.tabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel4.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel4.Name = "tabControlPanel4";
            this.tabControlPanel4.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel4.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel4.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel4.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel4.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel4.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel4.Style.GradientAngle = 90;
            this.tabControlPanel4.TabIndex = 4;
            this.tabControlPanel4.TabItem = this.tabOrganization;
            // 
            // wizardOrganizationControl1
            // 
            this.wizardOrganizationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardOrganizationControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardOrganizationControl1.Name = "wizardOrganizationControl1";
            this.wizardOrganizationControl1.RememberOrg = false;
            this.wizardOrganizationControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardOrganizationControl1.TabIndex = 0;
            this.wizardOrganizationControl1.CreateOrganizationClick += new System.EventHandler<CreateOrganizationEventArgs>(this.wizardOrganizationControl1_CreateOrganizationClick);
            this.wizardOrganizationControl1.OrganizationSelected += new System.EventHandler<OrganizationSelectionEventArgs>(this.wizardOrganizationControl1_OrganizationSelected);
            this.wizardOrganizationControl1.CreateNewOrganizationSelected += new System.EventHandler(this.wizardOrganizationControl1_CreateNewOrganizationSelected);
            // 
            // tabOrganization
            // 
            this.tabOrganization.AttachedControl = this.tabControlPanel4;
            this.tabOrganization.Name = "tabOrganization";
            this.tabOrganization.Text = "Organization";
            // 
            // tabControlPanel8
            // 
            this.tabControlPanel8.Controls.Add(this.wizardOfflineLoginControl1);
            this.tabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel8.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel8.Name = "tabControlPanel8";
            this.tabControlPanel8.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel8.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel8.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel8.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel8.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel8.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel8.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel8.Style.GradientAngle = 90;
            this.tabControlPanel8.TabIndex = 9;
            this.tabControlPanel8.TabItem = this.tabOfflineLogin;
            // 
            // wizardOfflineLoginControl1
            // 
            this.wizardOfflineLoginControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardOfflineLoginControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardOfflineLoginControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardOfflineLoginControl1.Name = "wizardOfflineLoginControl1";
            this.wizardOfflineLoginControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardOfflineLoginControl1.TabIndex = 0;
            this.wizardOfflineLoginControl1.GetOfflineFileClicked += new System.EventHandler(this.wizardOfflineLoginControl1_GetOfflineFileClicked);
            this.wizardOfflineLoginControl1.BackToLogin += new System.EventHandler(this.wizardOfflineLoginControl1_BackToLogin);
            this.wizardOfflineLoginControl1.GoToCreateOffline += new System.EventHandler(this.wizardOfflineLoginControl1_GoToCreateOffline);
            this.wizardOfflineLoginControl1.CloseProgram += new System.EventHandler(this.wizardOfflineLoginControl1_CloseProgram);
            this.wizardOfflineLoginControl1.OfflineFileLoaded += new System.EventHandler<OfflineFileLoadedEventArgs>(this.wizardOfflineLoginControl1_OfflineFileLoaded);
            this.wizardOfflineLoginControl1.OfflineFileNearlyExpired += new System.EventHandler<OfflineFileNearlyExpiredEventArgs>(this.wizardOfflineLoginControl1_OfflineFileNearlyExpired);
            // 
            // tabOfflineLogin
            // 
            this.tabOfflineLogin.AttachedControl = this.tabControlPanel8;
            this.tabOfflineLogin.Name = "tabOfflineLogin";
            this.tabOfflineLogin.Text = "tabOfflineLogin";
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.Controls.Add(this.wizardEulaControl1);
            this.tabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel2.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel2.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel2.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel2.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabIndex = 2;
            this.tabControlPanel2.TabItem = this.tabLicenseAggrement;
            // 
            // wizardEulaControl1
            // 
            this.wizardEulaControl1.AcceptAgreement = false;
            this.wizardEulaControl1.bIsOfflineMode = false;
            this.wizardEulaControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardEulaControl1.LicenseVersion = null;
            this.wizardEulaControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardEulaControl1.Name = "wizardEulaControl1";
            this.wizardEulaControl1.RTFAgreement = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.wizardEulaControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardEulaControl1.TabIndex = 0;
            this.wizardEulaControl1.UserId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.wizardEulaControl1.BtnAgreeClick += new System.EventHandler(this.wizardEulaControl1_BtnAgreeClick);
            // 
            // tabLicenseAggrement
            // 
            this.tabLicenseAggrement.AttachedControl = this.tabControlPanel2;
            this.tabLicenseAggrement.Name = "tabLicenseAggrement";
            this.tabLicenseAggrement.Text = "License";
            // 
            // tabControlPanel3
            // 
            this.tabControlPanel3.Controls.Add(this.wizardOfflineControl1);
            this.tabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel3.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel3.Name = "tabControlPanel3";
            this.tabControlPanel3.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel3.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel3.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel3.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel3.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel3.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel3.Style.GradientAngle = 90;
            this.tabControlPanel3.TabIndex = 3;
            this.tabControlPanel3.TabItem = this.tabOffline;
            // 
            // wizardOfflineControl1
            // 
            this.wizardOfflineControl1.DescriptionRtf = resources.GetString("wizardOfflineControl1.DescriptionRtf");
            this.wizardOfflineControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardOfflineControl1.FilePath = "";
            this.wizardOfflineControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardOfflineControl1.Name = "wizardOfflineControl1";
            this.wizardOfflineControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardOfflineControl1.TabIndex = 0;
            this.wizardOfflineControl1.OfflineFileLoaded += new System.EventHandler<OfflineFileEventArgs>(this.wizardOfflineControl1_OfflineFileLoaded);
            // 
            // tabOffline
            // 
            this.tabOffline.AttachedControl = this.tabControlPanel3;
            this.tabOffline.Name = "tabOffline";
            this.tabOffline.Text = "Offline";
            // 
            // tabControlPanel7
            // 
            this.tabControlPanel7.Controls.Add(this.wizardOfflineAuthenticationFileControl1);
            this.tabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel7.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel7.Name = "tabControlPanel7";
            this.tabControlPanel7.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel7.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel7.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel7.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel7.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel7.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel7.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel7.Style.GradientAngle = 90;
            this.tabControlPanel7.TabIndex = 8;
            this.tabControlPanel7.TabItem = this.tabOfflineAuthenticationFile;
            // 
            // wizardOfflineAuthenticationFileControl1
            // 
            this.wizardOfflineAuthenticationFileControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardOfflineAuthenticationFileControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardOfflineAuthenticationFileControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardOfflineAuthenticationFileControl1.Name = "wizardOfflineAuthenticationFileControl1";
            this.wizardOfflineAuthenticationFileControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardOfflineAuthenticationFileControl1.TabIndex = 0;
            this.wizardOfflineAuthenticationFileControl1.GoOfflineLoginClicked += new System.EventHandler(this.wizardOfflineAuthenticationFileControl1_GoToOfflineLoginClicked);
            // 
            // tabOfflineAuthenticationFile
            // 
            this.tabOfflineAuthenticationFile.AttachedControl = this.tabControlPanel7;
            this.tabOfflineAuthenticationFile.Name = "tabOfflineAuthenticationFile";
            this.tabOfflineAuthenticationFile.Text = "tabOfflineAuthenticationFile";
            // 
            // tabServervUnavailable
            // 
            this.tabServervUnavailable.Controls.Add(this.wizardUnAvailableServerControl1);
            this.tabServervUnavailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabServervUnavailable.Location = new System.Drawing.Point(0, 26);
            this.tabServervUnavailable.Name = "tabServervUnavailable";
            this.tabServervUnavailable.Padding = new System.Windows.Forms.Padding(1);
            this.tabServervUnavailable.Size = new System.Drawing.Size(1024, 742);
            this.tabServervUnavailable.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabServervUnavailable.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabServervUnavailable.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabServervUnavailable.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabServervUnavailable.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabServervUnavailable.Style.GradientAngle = 90;
            this.tabServervUnavailable.TabIndex = 7;
            this.tabServervUnavailable.TabItem = this.tabServerUnavailable;
            // 
            // wizardUnAvailableServerControl1
            // 
            this.wizardUnAvailableServerControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardUnAvailableServerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardUnAvailableServerControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardUnAvailableServerControl1.Name = "wizardUnAvailableServerControl1";
            this.wizardUnAvailableServerControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardUnAvailableServerControl1.TabIndex = 0;
            this.wizardUnAvailableServerControl1.AvailabilityResolveAction += new System.EventHandler<UnavailableServerEventArgs>(this.wizardUnAvailableServerControl1_AvailabilityResolveAction);
            // 
            // tabServerUnavailable
            // 
            this.tabServerUnavailable.AttachedControl = this.tabServervUnavailable;
            this.tabServerUnavailable.Name = "tabServerUnavailable";
            this.tabServerUnavailable.Text = "tabServerUnavailable";
            // 
            // tabControlPanel6
            // 
            this.tabControlPanel6.Controls.Add(this.wizardCreateOrganizationControl1);
            this.tabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel6.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel6.Name = "tabControlPanel6";
            this.tabControlPanel6.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel6.Size = new System.Drawing.Size(1024, 742);
            this.tabControlPanel6.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel6.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel6.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel6.Style.BorderColor.Color = System.Drawing.Color.FromArgb(59, 97, 156);
            this.tabControlPanel6.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel6.Style.GradientAngle = 90;
            this.tabControlPanel6.TabIndex = 6;
            this.tabControlPanel6.TabItem = this.tabNewOrganization;
            // 
            // wizardCreateOrganizationControl1
            // 
            this.wizardCreateOrganizationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardCreateOrganizationControl1.eOrganizationSize = default(global::UserManagement.DataContracts.OrganizationSize);
            this.wizardCreateOrganizationControl1.Location = new System.Drawing.Point(1, 1);
            this.wizardCreateOrganizationControl1.Name = "wizardCreateOrganizationControl1";
            this.wizardCreateOrganizationControl1.Size = new System.Drawing.Size(1022, 740);
            this.wizardCreateOrganizationControl1.TabIndex = 0;
            this.wizardCreateOrganizationControl1.CreateOrganizationClick += new System.EventHandler<CreateOrganizationEventArgs>(this.wizardOrganizationControl1_CreateOrganizationClick);
            this.wizardCreateOrganizationControl1.OrganizationSelected += new System.EventHandler<OrganizationSelectionEventArgs>(this.wizardOrganizationControl1_OrganizationSelected);
            this.wizardCreateOrganizationControl1.BackToOrganizations += new System.EventHandler(this.wizardCreateOrganizationControl1_BackToOrganizations);
            // 
            // tabNewOrganization
            // 
            this.tabNewOrganization.AttachedControl = this.tabControlPanel6;
            this.tabNewOrganization.Name = "tabNewOrganization";
            this.tabNewOrganization.Text = "tabNewOrganization";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "Offline files (*.OAF)|*.oaf";
            // 
            // messagePopup1
            // 
            this.messagePopup1.ButtonText = null;
            this.messagePopup1.GradualAppear = true;
            this.messagePopup1.GrowthInterval = 50;
            this.messagePopup1.HeaderColor = System.Drawing.Color.Empty;
            this.messagePopup1.MessageImage = null;
            this.messagePopup1.PopupHeight = 135;
            this.messagePopup1.PopupWidth = 290;
            this.messagePopup1.ShowPopUpInterval = 6000;
            this.messagePopup1.PopupMoreInfoClick += new System.EventHandler<global::paConsole.UI.MessagePopup.PopupMoreInfoClickEventArgs>(this.messagePopup1_PopupMoreInfoClick);
            // 
            // LoginWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "LoginWizardControl";
            this.Size = new System.Drawing.Size(1024, 768);
            this.Load += new System.EventHandler(this.LoginWizardControl_Load);
            this.SizeChanged += new System.EventHandler(this.LoginWizardControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabControlPanel9.ResumeLayout(false);
            this.tabControlPanel5.ResumeLayout(false);
            this.tabControlPanel1.ResumeLayout(false);
            this.tabControlPanel1.PerformLayout();
            this.tabControlPanel4.ResumeLayout(false);
            this.tabControlPanel8.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            this.tabControlPanel3.ResumeLayout(false);
            this.tabControlPanel7.ResumeLayout(false);
            this.tabServervUnavailable.ResumeLayout(false);
            this.tabControlPanel6.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private global::paConsole.UI.MessagePopup.MessagePopup messagePopup1;
        private DevComponents.DotNetBar.TabControl tabControl;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.TabItem tabLogin;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel4;
        private DevComponents.DotNetBar.TabItem tabOrganization;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel3;
        private DevComponents.DotNetBar.TabItem tabOffline;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel2;
        private DevComponents.DotNetBar.TabItem tabLicenseAggrement;
        private WizardLoginControl wizardLoginControl1;
        private WizardEulaControl wizardEulaControl1;
        private WizardOfflineControl wizardOfflineControl1;
        private WizardOrganizationControl wizardOrganizationControl1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel5;
        private DevComponents.DotNetBar.TabItem tabCreateUser;
        private WizardCreateUserControl wizardCreateUserControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel6;
        private DevComponents.DotNetBar.TabItem tabNewOrganization;
        private WizardCreateOrganizationControl wizardCreateOrganizationControl1;
        private DevComponents.DotNetBar.TabControlPanel tabServervUnavailable;
        private DevComponents.DotNetBar.TabItem tabServerUnavailable;
        private WizardUnAvailableServerControl wizardUnAvailableServerControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel7;
        private DevComponents.DotNetBar.TabItem tabOfflineAuthenticationFile;
        private WizardOfflineAuthenticationFileControl wizardOfflineAuthenticationFileControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel8;
        private DevComponents.DotNetBar.TabItem tabOfflineLogin;
        private WizardOfflineLoginControl wizardOfflineLoginControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel9;
        private DevComponents.DotNetBar.TabItem tabEvaluation;
        private DevComponents.DotNetBar.ButtonX btnCreateUser;
        private DevComponents.DotNetBar.ButtonX btnLogin;
        private DevComponents.DotNetBar.ButtonX btnEvaluation;
    }
}
