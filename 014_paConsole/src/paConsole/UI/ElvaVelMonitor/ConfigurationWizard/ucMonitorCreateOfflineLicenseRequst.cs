/*
 * Collects a password that protects an offline license request, then delivers the request either
 * as an XML file saved where the user chooses or as a mail attachment. The host must call Init
 * with the request before any button handler does work; saveFile and sendMail return quietly while
 * it is null. ValidatePassword checks both text boxes and, only on success, stores the password in
 * the request. For mail, the request is first written to a fixed temp file, and the registered
 * mailto handler decides whether a command-line client or a mailto URI is launched.
 */
using paConsole.UI.Wizards;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Validator;
using CalnoRix.ZalriVio;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using UserManagement.OfflineFile;
using libSecureProcessRunner;

namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public class ucMonitorCreateOfflineLicenseRequst : UserControl
    {
        const string OFFLINE_REQUEST_LOCATION = "support@vendor.example";
        /// <summary>
        /// Expanded once per instance; sendMail writes the request here and both mail paths attach
        /// or mention this same path.
        /// </summary>
        string fileName = System.Environment.ExpandEnvironmentVariables("%temp%") + @"\monitorOfflineFileRequest.xml";
        OfflineServiceUserFileRequest _requst;

        private IContainer components = null;
        private SaveFileDialog saveFileDialog1;
        private SpacedLabel spacedLabel2;
        private SpacedLabel spacedLabel1;
        private LabelX labelX4;
        private LabelX labelX5;
        private TextBoxX txtEnterPassword;
        private TextBoxX txtConfirmPassword;
        private ErrorProvider errorProvider1;
        private Highlighter highlighter1;

        public ucMonitorCreateOfflineLicenseRequst()
        {
            InitializeComponent();
            // The designer leaves this label empty, so the support contact is always filled in at
            // construction.
            spacedLabel2.Text = "Contact support at " + ConsoleEdition.GetSupportLinkEmail() + ". \r\nYou will receive your Offline License by e-mail.";
        }

        public event EventHandler OfflineLogin;
        private void RaiseOfflineLogin(EventArgs e)
        {
            if (OfflineLogin != null)
            {
                OfflineLogin(this, e);
            }
        }

        public event EventHandler ExitClicked;
        private void RaiseExitClick(EventArgs e)
        {
            if (ExitClicked != null)
            {
                ExitClicked(this, e);
            }
        }

        /// <summary>
        /// Keeps a reference only; the password is applied later by ValidatePassword.
        /// </summary>
        public void Init(OfflineServiceUserFileRequest requst)
        {
            _requst = requst;
        }
        /// <summary>
        /// sendMail already catches and reports its own errors, so this outer handler is reached
        /// only by failures outside that block.
        /// </summary>
        internal void BtnSendMail_Click()
        {
            try
            {
                sendMail();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error occurred during send mail request.\r\n" + ex.Message);
            }
        }

        internal void BtnSave_Click()
        {
            try
            {
                saveFile();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error occurred during save request.\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves nothing written; the dialog filter limits the choice to
        /// .xml files.
        /// </summary>
        private void saveFile()
        {
            try
            {
                if (_requst == null) return;

                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    return;

                _requst.Save(System.IO.Path.GetFullPath(saveFileDialog1.FileName));
            }
            catch (Exception e)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("An error occurred while saving the request file.\r\n\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(e)), "ZalriVio", MessageBoxButtons.OK,
                                                          MessageBoxIcon.Error);
            }
        }

        private void sendMail()
        {
            try
            {
                if (_requst == null) return;
                // Saving before launching the client ensures the attachment exists when the mail
                // window opens.
                _requst.Save(fileName);

                if (outLookexists())
                {
                    SendMailWithOutlook();
                }
                else
                {
                    SendMail();
                }
            }
            catch (Exception e)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("An error occurred while sending your request file by mail.\r\n\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(e)), "ZalriVio", MessageBoxButtons.OK,
                                                          MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The match is case-sensitive on the handler's command line, so a missing, empty or
        /// non-string registry value gives false and selects the mailto fallback.
        /// </summary>
        private bool outLookexists()
        {
            bool bResult = false;
            string reg = GetMailToCommand();
            if (!string.IsNullOrEmpty(reg))
            {
                if (reg.Contains("OUTLOOK"))
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        private void SendMail()
        {
            string strSubject = "Offline Authentication Request";
            // The path is spelled out because a mailto handler may ignore the Attachment
            // parameter.
            string strBody = "Authentication request for offline use has been added. If request is not attach please attach it from " + fileName;
            SecureProcessRunner.InvokeStaticStartProcess(string.Format("mailTo:{0}?Subject={1}&Body={2}&Attachment={3}", OFFLINE_REQUEST_LOCATION, strSubject, strBody, fileName));
        }

        private void SendMailWithOutlook()
        {
            var strSubject = "Offline Authentication Request";
            // The subject and body go inside a mailto-style /m argument, so spaces become %20,
            // e.g. "Offline Authentication Request" becomes "Offline%20Authentication%20Request".
            strSubject = strSubject.Replace(" ", "%20");
            var strBody = "Authentication request for offline use has been added.";
            strBody = strBody.Replace(" ", "%20");
            var ps = new ProcessStartInfo();
            ps.FileName = "outlook";
            // /a attaches the temp file written by sendMail.
            ps.Arguments = string.Format(@"/c ipm.note /m {0}&Subject={1}&Body={2} /a {3}", OFFLINE_REQUEST_LOCATION, strSubject, strBody, fileName);
            SecureProcessRunner.InvokeStartProcess(ps);
        }

        private string GetMailToCommand()
        {
            string actual = string.Empty;
            object result = null;
            try
            {
                // The empty value name reads the key's default value; GetValue returns null when
                // the key is absent.
                result = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\mailto\shell\open\command", "", string.Empty);
            }
            catch
            { return actual; }
            if (result != null)
                actual = result as string;
            return actual;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: empty, then length 6 to 26 inclusive,
        /// then a case-sensitive match with the confirmation. For example "abc" fails on length,
        /// and "abcdef" against "abcdeF" flags the confirm box.
        /// </summary>
        public bool ValidatePassword()
        {
            if (string.IsNullOrEmpty(txtEnterPassword.Text))
            {
                SetErrorAndColor(txtEnterPassword, "Please enter password.");
                return false;
            }
            if (txtEnterPassword.Text.Length < 6 || txtEnterPassword.Text.Length > 26)
            {
                SetErrorAndColor(txtEnterPassword,
                    "Invalid password. Please choose a password which is at least 6 characters long and not longer than 26 characters");
                return false;
            }
            if (String.Compare(txtEnterPassword.Text, txtConfirmPassword.Text, false) != 0)
            {
                SetErrorAndColor(txtConfirmPassword, "Passwords do not match.");
                return false;
            }
            _requst.SetPassword(txtEnterPassword.Text);
            return true;
        }

        /// <summary>
        /// An empty message clears both the error icon and the red highlight, which is how the
        /// TextChanged handlers reset a box.
        /// </summary>
        private void SetErrorAndColor(Control component, string errorString)
        {
            eHighlightColor color = (String.IsNullOrEmpty(errorString) ? eHighlightColor.None : eHighlightColor.Red);
            errorProvider1.SetIconAlignment(component, ErrorIconAlignment.MiddleLeft);
            errorProvider1.SetError(component, errorString);
            highlighter1.SetHighlightColor(component, color);
        }


        private void txtEnterPassword_TextChanged(object sender, EventArgs e)
        {
            SetErrorAndColor(txtEnterPassword, String.Empty);
        }

        /// <summary>
        /// The first box is cleared only when it has text, so a missing password is not silently
        /// un-flagged by typing in the confirm box.
        /// </summary>
        private void txtConfirmPassword_TextChanged(object sender, EventArgs e)
        {
            SetErrorAndColor(txtConfirmPassword, String.Empty);
            if (!string.IsNullOrEmpty(txtEnterPassword.Text))
                SetErrorAndColor(txtEnterPassword, String.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // The error provider is created with this container, so disposing it releases the
            // provider too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the password boxes take tab order 0 and 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.txtEnterPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtConfirmPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.spacedLabel2 = new paConsole.UI.Wizards.SpacedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XML Files|*.xml";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.Location = new System.Drawing.Point(32, 78);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(126, 23);
            this.labelX4.TabIndex = 5;
            this.labelX4.Text = "Enter password:";
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX5.Location = new System.Drawing.Point(32, 107);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(126, 23);
            this.labelX5.TabIndex = 6;
            this.labelX5.Text = "Confirm password:";
            // 
            // txtEnterPassword
            // 
            this.txtEnterPassword.BackColor = System.Drawing.Color.White;
            this.txtEnterPassword.Border.Class = "TextBoxBorder";
            this.txtEnterPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtEnterPassword.DisabledBackColor = System.Drawing.Color.White;
            this.txtEnterPassword.ForeColor = System.Drawing.Color.Black;
            this.txtEnterPassword.Location = new System.Drawing.Point(176, 81);
            this.txtEnterPassword.Name = "txtEnterPassword";
            this.txtEnterPassword.PasswordChar = '*';
            this.txtEnterPassword.Size = new System.Drawing.Size(145, 20);
            this.txtEnterPassword.TabIndex = 0;
            this.txtEnterPassword.UseSystemPasswordChar = true;
            this.txtEnterPassword.TextChanged += new System.EventHandler(this.txtEnterPassword_TextChanged);
            // 
            // txtConfirmPassword
            // 
            this.txtConfirmPassword.BackColor = System.Drawing.Color.White;
            this.txtConfirmPassword.Border.Class = "TextBoxBorder";
            this.txtConfirmPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtConfirmPassword.DisabledBackColor = System.Drawing.Color.White;
            this.txtConfirmPassword.ForeColor = System.Drawing.Color.Black;
            this.txtConfirmPassword.Location = new System.Drawing.Point(176, 107);
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.PasswordChar = '*';
            this.txtConfirmPassword.Size = new System.Drawing.Size(145, 20);
            this.txtConfirmPassword.TabIndex = 1;
            this.txtConfirmPassword.UseSystemPasswordChar = true;
            this.txtConfirmPassword.TextChanged += new System.EventHandler(this.txtConfirmPassword_TextChanged);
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
            // spacedLabel1
            // 
            this.spacedLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacedLabel1.Location = new System.Drawing.Point(27, 9);
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Padding = new System.Windows.Forms.Padding(6);
            this.spacedLabel1.Size = new System.Drawing.Size(494, 77);
            this.spacedLabel1.Spacing = 3F;
            this.spacedLabel1.TabIndex = 4;
            this.spacedLabel1.Text = "Please provide a password to protect your Offline License Request from \r\nUnauthorized use. You will be asked to provide this password when you \r\ninstall your Offline License.";
            // 
            // spacedLabel2
            // 
            this.spacedLabel2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacedLabel2.Location = new System.Drawing.Point(24, 145);
            this.spacedLabel2.Name = "labelX1";
            this.spacedLabel2.Padding = new System.Windows.Forms.Padding(6);
            this.spacedLabel2.Size = new System.Drawing.Size(471, 52);
            this.spacedLabel2.Spacing = 3F;
            this.spacedLabel2.TabIndex = 7;
            this.spacedLabel2.Text = "";
            // 
            // ucMonitorCreateOfflineLicenseRequst
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.txtConfirmPassword);
            this.Controls.Add(this.txtEnterPassword);
            this.Controls.Add(this.labelX5);
            this.Controls.Add(this.labelX4);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.spacedLabel2);
            this.Name = "ucMonitorCreateOfflineLicenseRequst";
            this.Size = new System.Drawing.Size(521, 204);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
