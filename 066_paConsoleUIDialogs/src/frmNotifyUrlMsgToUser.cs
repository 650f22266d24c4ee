/*
 * Shows a message whose body is a URL, either by handing it to a process runner when shell
 * execution is requested or by loading it into a fixed dialog that hosts a WebBrowser. Show and
 * ShowTemporary both reject a null message and then follow the same path: the shell branch, or
 * else build the form, navigate and size it in AssignValues, and show it modally. Show also writes
 * a Yes answer to the current user's registry under the message id when the message is meant to be
 * displayed once. DocumentCompleted from the browser is passed on as NavigationCompleted, and a
 * one-shot timer flashes the form shortly after it starts running.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UserManagement.DataContracts;
using Microsoft.Win32;
using WelteTia;
using paConsole.UI;

namespace paConsole.UI.Dialogs
{
    public class frmNotifyUrlMsgToUser : MetroForm
    {
        /// <summary>
        /// Raised each time the embedded browser reports DocumentCompleted; neither static entry
        /// point subscribes to it.
        /// </summary>
        public event EventHandler NavigationCompleted;

        private IContainer components;
        private WebBrowser webBrowser;
        /// <summary>
        /// Enabled with a 500 ms interval at construction and disabled by its first tick.
        /// </summary>
        private Timer timFlashTimeout;

        public frmNotifyUrlMsgToUser()
        {
            InitializeComponent();
            // InitializeComponent sets ShowInTaskbar to false, so this line runs after it to give
            // the notification a taskbar entry.
            ShowInTaskbar = true;
            BringToFront();
        }

        public static DialogResult Show(TorraBexMessage oTorraBexMessage)
        {
            if (oTorraBexMessage == null)
            {
                throw new ArgumentNullException("TorraBexMessage parameter is null.");
            }

            DialogResult oDialogResult = DialogResult.Yes;

            // The answer is stored before the body is checked or shown, so a display-once message
            // is recorded as Yes even when this method then returns No.
            if (oTorraBexMessage.eShowUntil == ShowUntil.MessageDisplayOnce)
            {
                SaveAnswerToRegistry(oTorraBexMessage, oDialogResult);
            }

            if(oTorraBexMessage.oMessageOptions != null && oTorraBexMessage.oMessageOptions.bUseShellExecute)
            {
                if (!IsWebAddress(oTorraBexMessage))
                {
                    return DialogResult.No;
                }
                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess(oTorraBexMessage.oMessageBody.sBody);
                return oDialogResult;
            }

            using (frmNotifyUrlMsgToUser oDialog = new frmNotifyUrlMsgToUser())
            {
                if (!oDialog.AssignValues(oTorraBexMessage))
                {
                    return DialogResult.No;
                }
                // ShowDialog cannot be called on a form that is already visible.
                oDialog.Visible = false;
                oDialog.ShowDialog();
            }

            // The dialog's own DialogResult is never read, so Yes is returned once the dialog
            // closes.
            return oDialogResult;
        }

        /// <summary>
        /// Follows the same flow as Show but returns nothing and writes nothing to the registry.
        /// </summary>
        public static void ShowTemporary(TorraBexMessage oTorraBexMessage)
        {
            if (oTorraBexMessage == null)
            {
                throw new ArgumentNullException("TorraBexMessage parameter is null.");
            }         

            if (oTorraBexMessage.oMessageOptions != null && oTorraBexMessage.oMessageOptions.bUseShellExecute)
            {
                if (!IsWebAddress(oTorraBexMessage))
                {
                    return;
                }
                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess(oTorraBexMessage.oMessageBody.sBody);
                return;
            }

            using (frmNotifyUrlMsgToUser oDialog = new frmNotifyUrlMsgToUser())
            {
                if (!oDialog.AssignValues(oTorraBexMessage))
                {
                    return;
                }
                oDialog.Visible = false;
                oDialog.ShowDialog();
            }

            return;
        }

        /// <summary>
        /// Returns false for a null body, for text that is relative or cannot be parsed, and for
        /// any scheme other than http or https.
        /// </summary>
        private static bool IsWebAddress(TorraBexMessage oTorraBexMessage)
        {
            Uri oUri;
            return oTorraBexMessage.oMessageBody != null
                && Uri.TryCreate(oTorraBexMessage.oMessageBody.sBody, UriKind.Absolute, out oUri)
                && (oUri.Scheme == Uri.UriSchemeHttp || oUri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Returns false only when the message has no body. Otherwise the caption becomes the title
        /// and the body is navigated. Both dimensions must be non-zero to resize, so a 600x0
        /// message keeps the designer's size.
        /// </summary>
        private bool AssignValues(TorraBexMessage oVdiSessionRestartMsg)
        {
            if (oVdiSessionRestartMsg.oMessageBody != null)
            {
                this.Text = oVdiSessionRestartMsg.oMessageBody.sCaption;                
                webBrowser.ScrollBarsEnabled = false;                            
                webBrowser.Navigate(oVdiSessionRestartMsg.oMessageBody.sBody);
                if (oVdiSessionRestartMsg.oMessageBody.iMessageHeight != 0 && oVdiSessionRestartMsg.oMessageBody.iMessageWidth != 0)
                {
                    Size = new Size(oVdiSessionRestartMsg.oMessageBody.iMessageWidth, oVdiSessionRestartMsg.oMessageBody.iMessageHeight);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects the button's Tag to hold a DialogResult, as AssignTextToButton sets it; the
        /// unboxing cast throws on a null or non-DialogResult Tag.
        /// </summary>
        private void btnResult_Click(object sender, EventArgs e)
        {
            ButtonX oBtn = sender as ButtonX;
            if (oBtn != null)
            {
                this.DialogResult = (DialogResult)oBtn.Tag;
                this.Close();
            }
        }

        private void AssignTextToButton(ButtonX oButton, DialogResult oDialogResult, string sText)
        {
            // The leading ampersand makes the first letter the keyboard mnemonic.
            oButton.Text = "&" + sText;
            oButton.Tag = oDialogResult;
            ResizeButton(oButton, oButton.Text);
        }

        private void ResizeButton(ButtonX oButton, string sText)
        {
            using (Graphics g = oButton.CreateGraphics())
            {
                SizeF stringSize = g.MeasureString(sText, oButton.Font);
                // The measured text still includes the ampersand, and 15 px of padding is added to
                // it, so text 60.4 px wide gives a width of 75.
                oButton.Width = (int)stringSize.Width + 15;
            }
        }

        private void AssignTextToButton(ButtonX oButton, DialogResult oDialogResult)
        {
            oButton.Text = "&" + oDialogResult.ToString();
            oButton.Tag = oDialogResult;
        }

        private void timerFlashTimeout_Tick(object sender, EventArgs e)
        {
            // Disabling the timer after the first tick makes this a single delayed flash.
            FlashForm.Flashing(this);
            timFlashTimeout.Enabled = false;
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            OnNavigationCompleted();
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        private void OnNavigationCompleted()
        {
            // The handler is copied to a local before the null check, so one removed between the
            // check and the call does not cause a null invocation.
            EventHandler handler = NavigationCompleted;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the answer as a DWORD named by the message id, so Yes is stored as 6. A null id
        /// writes nothing, and registry errors are swallowed so that displaying the message
        /// continues.
        /// </summary>
        private static void SaveAnswerToRegistry(TorraBexMessage oTorraBexMessage, DialogResult dlgResult)
        {
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(MessagesConsts.NOTIFICATION_TO_USER))
                {
                    string sValueName = oTorraBexMessage.sMessageId;
                    if (oTorraBexMessage.sMessageId != null)
                    {
                        registryKey.SetValue(sValueName, (int)dlgResult, RegistryValueKind.DWord);
                    }
                }
            }
            catch
            {
            }
        }

        private void frmNotifyUrlMsgToUser_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The timer belongs to components and is released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmNotifyUrlMsgToUser));
            this.webBrowser = new WebBrowser();
            this.timFlashTimeout = new Timer(this.components);
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser1";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new Size(430, 402);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            this.webBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
            this.webBrowser.Navigating += new WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
            // 
            // timFlashTimeout
            // 
            this.timFlashTimeout.Enabled = true;
            this.timFlashTimeout.Interval = 500;
            this.timFlashTimeout.Tick += new EventHandler(this.timerFlashTimeout_Tick);
            // 
            // frmNotifyUrlMsgToUser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(430, 402);
            this.Controls.Add(this.webBrowser);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNotifyUrlMsgToUser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.frmNotifyUrlMsgToUser_Load);
            this.ResumeLayout(false);
        }
    }
}
