/*
 * A login-wizard page that sends an offline registration request to support, either by saving it
 * as an XML file through a save dialog or by writing it to a temp file and opening a mail message
 * addressed to the support address shown in a read-only box. Init must supply the request first;
 * while it is null, both actions return without doing anything. Before mailing, the page reads the
 * registry's mailto handler and uses an Outlook command line when that handler path contains
 * "OUTLOOK", and a mailto: URI otherwise. The host handles navigation through the ExitClicked and
 * GoOfflineLoginClicked events.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.General;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using libSecureProcessRunner;
using Microsoft.Win32;
using paConsole.UI.Wizards;
using CalnoRix.ZalriVio.Client.Login;
using UserManagement.OfflineFile;

namespace paConsole.UI.LoginWizards 
{
    public class ucSubmitOfflineRequest : UserControl 
    {
        /// <summary>
        /// Both mail routes point at this one file, so SendOfflineRequest must write it before
        /// starting either route.
        /// </summary>
        private readonly string SAVE_LOCATION_TEMP = string.Concat(Environment.ExpandEnvironmentVariables("%temp%"), "\\offlineFileRequest.xml");

        /// <summary>
        /// Stays null until Init is called, and both SaveFile and SendOfflineRequest return early
        /// while it is null.
        /// </summary>
        private OfflineRegistrationFileRequest m_request;
        private LoginStateObject m_loginState;
        private static readonly ILog sm_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IContainer components;
        private SpacedLabel labelX1;
        private SaveFileDialog saveFileDialog1;
        private ButtonX buttonX1;
        private LabelX labelX9;
        private LoginStyleManager loginStyleManager;
        private ButtonX btnSaveRequest;
        private CircularProgress waitControl;
        private ButtonX btnEmailRequest;
        private LinkLabel lblOfflineLogin;
        private PanelEx panelMail;
        private TextBoxX txtEmail;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;

        public ucSubmitOfflineRequest()
        {
            InitializeComponent();
            this.txtEmail.Text = ConsoleEdition.GetSupportEmail();
            // The resource text holds a {0} placeholder that is filled here with the product name
            // chosen by the console mode.
            this.labelX1.Text = string.Format(this.labelX1.Text, ConsoleEdition.IsConsoleInCuForVMwareHorizonMode ? "VMware" : "ZalriVio");
        }

        /// <summary>
        /// Submit the offline registration request.
        /// </summary>
        
        private void btnSubmitClick(object sender, EventArgs e)
        {
            // ValidateMailClient shows its own message and returns false when no mail handler is
            // found. Exceptions not caught inside SendOfflineRequest are logged here and shown
            // with the same advice.
            try
            {
                if (ValidateMailClient())
                {
                    this.SendOfflineRequest();
                }
            }
            catch (Exception ex)
            {
                sm_logger.Error("Error Sending Offline Request.", ex);
                MessageBoxEx.Show("An error occurred while attempting to send your offline request.\r\nPlease check your email client configuration or save the request to email it from another machine.", "Error Sending Offline Request", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSaveRequestClick(object sender, EventArgs e)
        {
            this.SaveFile();
        }

        public event EventHandler ExitClicked;

        private void OnExitClicked()
        {
            // With no subscribers the event is null, so raising it does nothing.
            if (this.ExitClicked != null)
            {
                this.ExitClicked(this, EventArgs.Empty);
            }
        }

        private void btnExitClick(object sender, EventArgs e)
        {
            OnExitClicked();
        }

        public void InitEngine(LoginStateObject loginState)
        {
            m_loginState = loginState;
        }

        public void Init(OfflineRegistrationFileRequest request)
        {
            this.m_request = request;
        }

        private bool ValidateMailClient()
        {
            // An empty or null path means the mailto command is not registered or the registry
            // read failed.
            if (String.IsNullOrEmpty(GetMailClientPath()))
            {
                MessageBoxEx.Show("An error occurred while attempting to send your offline request.\r\nPlease check your email client configuration or save the request to email it from another machine.", "Error Sending Offline Request", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public event EventHandler GoOfflineLoginClicked;

        private void OnGoOfflineLoginClicked()
        {
            if (GoOfflineLoginClicked != null)
            {
                GoOfflineLoginClicked(this, EventArgs.Empty);
            }
        }

        private void SendByOutlook()
        {
            string subject = "Offline Authentication Request";            
            // The body names the temp file path so the user can attach it by hand if the message
            // opens without the attachment.
            string body = "Authentication request for offline use has been added. If request is not attach please attach it from " + SAVE_LOCATION_TEMP;
            SecureProcessRunner.InvokeStaticStartProcess(
                    string.Format("mailTo:{0}?Subject={1}&Body={2}&Attachment={3}", 
                            this.txtEmail.Text, subject, body, SAVE_LOCATION_TEMP));
        }

        private void SendByOutlookNew()
        {
            string subject = "Offline Authentication Request";
            // Encoding the spaces keeps the subject and body inside one argument rather than being
            // split at spaces, e.g. "Offline Authentication Request" becomes
            // "Offline%20Authentication%20Request".
            subject = subject.Replace(" ", "%20");
            string body = "Authentication request for offline use has been added.";
            body = body.Replace(" ", "%20");
            ProcessStartInfo mailToProcessInfo = new ProcessStartInfo();
            mailToProcessInfo.FileName = "outlook";
            // Outlook's /c ipm.note starts a new message, /m gives the recipient and fields, and
            // /a attaches the file written by SendOfflineRequest.
            mailToProcessInfo.Arguments = String.Format("/c ipm.note /m {0}&Subject={1}&Body={2} /a {3}", this.txtEmail.Text, subject, body, SAVE_LOCATION_TEMP);
            SecureProcessRunner.InvokeStartProcess(mailToProcessInfo);
        }

        private bool CheckCoLabSupport()
        {
            bool usAzureServer = false;
            string outlookAppPath = GetMailClientPath();
            
            // Contains is case-sensitive, so a handler such as "...\OUTLOOK.EXE" /c ... matches,
            // but a lowercase "outlook.exe" path falls through to the mailto: route.
            if (!string.IsNullOrEmpty(outlookAppPath) && outlookAppPath.Contains("OUTLOOK"))
            {
                usAzureServer = true;
            }
            return usAzureServer;
        }

        private string GetMailClientPath()
        {
            string mailClientPath = string.Empty;
            object regKey = null;

            try
            {
                // Reads the default value of the mailto open command. GetValue returns null when
                // the key is missing, and string.Empty when the value is missing.
                regKey = Registry.GetValue(@"HKEY_CLASSES_ROOT\mailto\shell\open\command", "", string.Empty);
            }
            catch
            {
                // A registry exception is treated the same as having no mail client.
                return mailClientPath;
            }

            if (regKey != null)
            {
                // The cast gives null if the value is not a string, so callers test with
                // IsNullOrEmpty.
                mailClientPath = regKey as string;
            }
            return mailClientPath;
        }

        private void SaveFile()
        {

            try
            {
                if (this.m_request == null)
                    return;

                // Sets the suggested name each time; the chosen path is made absolute before
                // saving.
                this.saveFileDialog1.FileName = "offlineFileRequest.xml"; // Default file name
                if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.m_request.Save(Path.GetFullPath(this.saveFileDialog1.FileName));
                }
            }
            catch (Exception exc)
            {
                // Shows the whole nested exception chain so inner causes reach the user.
                MessageBoxEx.Show(string.Format("An error occurred while saving the request file.\r\n\r\n{0}", sxDebug.GetRecursiveException(exc)), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SendOfflineRequest()
        {
            try
            {
                if (this.m_request == null)
                    return;

                // The file is saved before the mail client starts, so the attachment path exists
                // when the message opens.
                this.m_request.Save(SAVE_LOCATION_TEMP);

                // The route depends only on the registered mailto handler path read by
                // CheckCoLabSupport.
                if (CheckCoLabSupport())
                {
                    SendByOutlookNew();
                }
                else
                {                   
                    SendByOutlook();
                }
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(string.Format("An error occurred while sending your request file by mail.\r\n\r\n{0}", sxDebug.GetRecursiveException(exc)), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void lblOfflineLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnGoOfflineLoginClicked();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the loginStyleManager created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the close button raises ExitClicked, the email button runs
        /// btnSubmitClick, the save button runs SaveFile, and the link raises
        /// GoOfflineLoginClicked. The wait indicator starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucSubmitOfflineRequest));
            this.saveFileDialog1 = new SaveFileDialog();
            this.buttonX1 = new ButtonX();
            this.labelX1 = new SpacedLabel();
            this.labelX9 = new LabelX();
            this.loginStyleManager = new LoginStyleManager(this.components);
            this.btnSaveRequest = new ButtonX();
            this.waitControl = new CircularProgress();
            this.btnEmailRequest = new ButtonX();
            this.lblOfflineLogin = new LinkLabel();
            this.panelMail = new PanelEx();
            this.txtEmail = new TextBoxX();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            ((ISupportInitialize)this.loginStyleManager).BeginInit();
            this.panelMail.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.SuspendLayout();
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XML Files|*.xml";
            this.loginStyleManager.SetLoginKeyComponent(this.saveFileDialog1, null);
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = AccessibleRole.PushButton;
            this.buttonX1.ColorTable = eButtonColor.Flat;
            this.buttonX1.FocusCuesEnabled = false;
            this.buttonX1.HotTrackingStyle = eHotTrackingStyle.Color;
            this.buttonX1.Image = Properties.Resources.Splash_Screen_Close;
            this.buttonX1.Location = new Point(684, 4);
            this.loginStyleManager.SetLoginKeyComponent(this.buttonX1, null);
            this.loginStyleManager.SetLoginKeyControl(this.buttonX1, null);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Shape = new RoundRectangleShapeDescriptor(2);
            this.buttonX1.Size = new Size(33, 33);
            this.buttonX1.Style = eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.TabIndex = 64;
            this.buttonX1.Click += new EventHandler(this.btnExitClick);
            // 
            // labelX1
            // 
            this.labelX1.Font = new Font("Corbel", 12F);
            this.labelX1.ForeColor = Color.FromArgb(81, 126, 141);
            this.labelX1.Location = new Point(35, 102);
            this.loginStyleManager.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.loginStyleManager.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(670, 214);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 37;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX9.Font = new Font("Corbel", 21F);
            this.labelX9.ForeColor = Color.FromArgb(51, 71, 91);
            this.labelX9.Location = new Point(24, 64);
            this.loginStyleManager.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new Size(458, 38);
            this.labelX9.TabIndex = 66;
            this.labelX9.Text = "Request an Offline License";
            // 
            // btnSaveRequest
            // 
            this.btnSaveRequest.AccessibleRole = AccessibleRole.PushButton;
            this.btnSaveRequest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSaveRequest.ColorTable = eButtonColor.Flat;
            this.btnSaveRequest.Cursor = Cursors.Hand;
            this.btnSaveRequest.DisabledImage = Properties.Resources.Save_Request_pressed;
            this.btnSaveRequest.FocusCuesEnabled = false;
            this.btnSaveRequest.HotTrackingStyle = eHotTrackingStyle.Color;
            this.btnSaveRequest.Image = Properties.Resources.Save_Request_reg;
            this.btnSaveRequest.Location = new Point(556, 404);
            this.loginStyleManager.SetLoginKeyComponent(this.btnSaveRequest, null);
            this.loginStyleManager.SetLoginKeyControl(this.btnSaveRequest, null);
            this.btnSaveRequest.Name = "btnSaveRequest";
            this.btnSaveRequest.PressedImage = Properties.Resources.Save_Request_pressed;
            this.btnSaveRequest.Shape = new RoundRectangleShapeDescriptor(2);
            this.btnSaveRequest.Size = new Size(150, 36);
            this.btnSaveRequest.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnSaveRequest.TabIndex = 98;
            this.btnSaveRequest.Click += new EventHandler(this.btnSaveRequestClick);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new Point(366, 401);
            this.loginStyleManager.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = eCircularProgressType.Dot;
            this.waitControl.Size = new Size(28, 37);
            this.waitControl.Style = eDotNetBarStyle.OfficeMobile2014;
            this.waitControl.TabIndex = 99;
            this.waitControl.Visible = false;
            // 
            // btnEmailRequest
            // 
            this.btnEmailRequest.AccessibleRole = AccessibleRole.PushButton;
            this.btnEmailRequest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnEmailRequest.ColorTable = eButtonColor.Flat;
            this.btnEmailRequest.Cursor = Cursors.Hand;
            this.btnEmailRequest.DisabledImage = Properties.Resources.Email_Request_pressed;
            this.btnEmailRequest.FocusCuesEnabled = false;
            this.btnEmailRequest.HotTrackingStyle = eHotTrackingStyle.Color;
            this.btnEmailRequest.Image = Properties.Resources.Email_Request_reg;
            this.btnEmailRequest.Location = new Point(402, 404);
            this.loginStyleManager.SetLoginKeyComponent(this.btnEmailRequest, null);
            this.loginStyleManager.SetLoginKeyControl(this.btnEmailRequest, null);
            this.btnEmailRequest.Name = "btnEmailRequest";
            this.btnEmailRequest.PressedImage = Properties.Resources.Email_Request_pressed;
            this.btnEmailRequest.Shape = new RoundRectangleShapeDescriptor(2);
            this.btnEmailRequest.Size = new Size(150, 36);
            this.btnEmailRequest.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnEmailRequest.TabIndex = 100;
            this.btnEmailRequest.Click += new EventHandler(this.btnSubmitClick);
            // 
            // lblOfflineLogin
            // 
            this.lblOfflineLogin.ActiveLinkColor = Color.FromArgb(15, 179, 193);
            this.lblOfflineLogin.AutoSize = true;
            this.lblOfflineLogin.Cursor = Cursors.Hand;
            this.lblOfflineLogin.Font = new Font("Corbel", 11.25F);
            this.lblOfflineLogin.ForeColor = Color.FromArgb(15, 179, 193);
            this.lblOfflineLogin.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lblOfflineLogin.LinkColor = Color.FromArgb(15, 179, 193);
            this.lblOfflineLogin.Location = new Point(33, 416);
            this.loginStyleManager.SetLoginKeyComponent(this.lblOfflineLogin, "AdditionalLinksLablel");
            this.loginStyleManager.SetLoginKeyControl(this.lblOfflineLogin, "AdditionalLinksLablel");
            this.lblOfflineLogin.Name = "lblOfflineLogin";
            this.lblOfflineLogin.Size = new Size(139, 18);
            this.lblOfflineLogin.TabIndex = 101;
            this.lblOfflineLogin.TabStop = true;
            this.lblOfflineLogin.Text = "Back to offline sign-in";
            this.lblOfflineLogin.VisitedLinkColor = Color.FromArgb(15, 179, 193);
            this.lblOfflineLogin.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblOfflineLogin_LinkClicked);
            // 
            // panelMail
            // 
            this.panelMail.CanvasColor = SystemColors.Control;
            this.panelMail.ColorSchemeStyle = eDotNetBarStyle.OfficeMobile2014;
            this.panelMail.Controls.Add(this.txtEmail);
            this.panelMail.DisabledBackColor = Color.Empty;
            this.panelMail.Location = new Point(171, 177);
            this.loginStyleManager.SetLoginKeyComponent(this.panelMail, null);
            this.loginStyleManager.SetLoginKeyControl(this.panelMail, null);
            this.panelMail.Name = "panelMail";
            this.panelMail.Size = new Size(289, 37);
            this.panelMail.Style.Alignment = StringAlignment.Center;
            this.panelMail.Style.BackColor1.Color = Color.White;
            this.panelMail.Style.BackColor2.Color = Color.White;
            this.panelMail.Style.Border = eBorderType.Etched;
            this.panelMail.Style.BorderColor.Color = Color.FromArgb(175, 193, 202);
            this.panelMail.Style.BorderSide = eBorderSide.None;
            this.panelMail.Style.BorderWidth = 0;
            this.panelMail.Style.CornerDiameter = 6;
            this.panelMail.Style.CornerType = eCornerType.Rounded;
            this.panelMail.Style.ForeColor.Color = Color.White;
            this.panelMail.Style.GradientAngle = 90;
            this.panelMail.TabIndex = 102;
            this.panelMail.Text = "panelEx1";
            // 
            // txtEmail
            // 
            this.txtEmail.BackColor = Color.White;
            this.txtEmail.Border.BackColor = Color.White;
            this.txtEmail.Border.BackColor2 = Color.White;
            this.txtEmail.Border.BorderColor = Color.White;
            this.txtEmail.Border.BorderColor2 = Color.White;
            this.txtEmail.Border.Class = "TextBoxBorder";
            this.txtEmail.Border.CornerType = eCornerType.Square;
            this.txtEmail.DisabledBackColor = Color.White;
            this.txtEmail.Font = new Font("Corbel", 12F);
            this.txtEmail.ForeColor = Color.FromArgb(33, 39, 53);
            this.txtEmail.Location = new Point(10, 5);
            this.loginStyleManager.SetLoginKeyComponent(this.txtEmail, null);
            this.loginStyleManager.SetLoginKeyControl(this.txtEmail, null);
            this.txtEmail.Margin = new Padding(2, 0, 0, 0);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.ReadOnly = true;
            this.txtEmail.Size = new Size(264, 27);
            this.txtEmail.TabIndex = 0;
            this.txtEmail.Text = "";
            this.txtEmail.WatermarkColor = Color.FromArgb(134, 156, 223);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new Point(24, 13);
            this.loginStyleManager.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(125, 25);
            this.pictureBox1.TabIndex = 103;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Properties.Resources.back_in_login;
            this.pictureBox2.Location = new Point(21, 421);
            this.loginStyleManager.SetLoginKeyComponent(this.pictureBox2, null);
            this.loginStyleManager.SetLoginKeyControl(this.pictureBox2, null);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(12, 12);
            this.pictureBox2.TabIndex = 104;
            this.pictureBox2.TabStop = false;
            // 
            // ucSubmitOfflineRequest
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelMail);
            this.Controls.Add(this.lblOfflineLogin);
            this.Controls.Add(this.btnEmailRequest);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.btnSaveRequest);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.buttonX1);
            this.Controls.Add(this.labelX1);
            this.DoubleBuffered = true;
            this.loginStyleManager.SetLoginKeyComponent(this, null);
            this.loginStyleManager.SetLoginKeyControl(this, null);
            this.Name = "ucSubmitOfflineRequest";
            this.Size = new Size(720, 450);
            ((ISupportInitialize)this.loginStyleManager).EndInit();
            this.panelMail.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
