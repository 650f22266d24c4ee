/*
 * Loads a user account from an offline authentication file chosen by the user and reports it to
 * listeners through the OfflineFileLoaded event. A load starts when the login button is pressed or
 * a file is picked in the browse dialog. Either path calls GetUserAccount, which checks that the
 * file exists, parses and validates it, and shows any problem as a red highlight and error icon on
 * the path box. Editing the path clears that error.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.IO;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public class WizardOfflineControl : UserControl
    {
        /// <summary>
        /// Designer container; Dispose releases it along with the components built on it, such as
        /// errorProvider1.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx pnlBkg;
        private BackGroundPanel backGroundPanel1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tableCreateAccount;
        private CalnoRix.Controls.Transparent.TransparentRichTextBox DescriptionRTF;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tableLogin;
        private DevComponents.DotNetBar.ButtonX btnLogin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtOfflinePath;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.ButtonX btnBrowse;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        #region Properties

        [Editor(typeof(DevComponents.DotNetBar.Design.TextMarkupUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Appearance"), Browsable(true)]
        public string DescriptionRtf
        {
            get { return DescriptionRTF.Rtf; }
            set { DescriptionRTF.Rtf = value; }
        }

        public string FilePath { get { return txtOfflinePath.Text; } set { txtOfflinePath.Text = value; } }

        #endregion

        #region Events

        public event EventHandler<OfflineFileEventArgs> OfflineFileLoaded;

        /// <summary>
        /// Raises nothing when there are no subscribers or the load failed (null account), so
        /// listeners only ever receive a real account.
        /// </summary>
        void FireOfflineFileLoaded(UserManagement.DataContracts.UserAccount account)
        {
            if (OfflineFileLoaded != null && account != null)
                OfflineFileLoaded(this, new OfflineFileEventArgs(account));
        }

        #endregion

        public WizardOfflineControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns null on every failure path (missing file, failed validation, read error), with
        /// the reason shown on the path box; callers must treat null as "nothing loaded".
        /// </summary>
        public UserManagement.DataContracts.UserAccount GetUserAccount()
        {
            UserManagement.DataContracts.UserAccount account = null;

            // Clears any earlier error first, so a successful load leaves no stale red highlight.
            ShowControlError(txtOfflinePath, null);
            if (!File.Exists(FilePath))
            {
                ShowControlError(txtOfflinePath, string.Format("File {0} was not found", FilePath));
                return account;
            }

            try
            {
                UserManagement.paOfflineRegFile f = null;
                using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    f = UserManagement.paOfflineRegFile.FromStream(stream);
                    stream.Close();
                }

                // The parsed file must pass validation before its account is read; a file that
                // parses but fails this check yields null.
                if (UserManagement.paOfflineRegFile.Validate(f))
                {
                    account = f.GetUserAccount();
                }
                else
                {
                    ShowControlError(txtOfflinePath, "Invalid Offline authentication file.");
                }
            }
            catch (Exception e)
            {
                // Any exception from opening, parsing, validating or extracting the account ends
                // up here; the message is appended to the shown error and the account stays null.
                ShowControlError(txtOfflinePath, string.Format("Error trying to read Offline authentication file.\r\n{0}", e.Message));
            }

            return account;
        }

        private void ShowControlError(Control control, string error)
        {
            // When the helper returns true, this call stops here without touching the highlighter
            // or error provider.
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this, new object[] { control, error }))
                return;

            // A null or empty error removes both the highlight and the error text; any other text
            // turns the box red and sets the message.
            highlighter1.SetHighlightColor(control, string.IsNullOrEmpty(error) ? DevComponents.DotNetBar.Validator.eHighlightColor.None : DevComponents.DotNetBar.Validator.eHighlightColor.Red);

            errorProvider1.SetError(control, error);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            FireOfflineFileLoaded(GetUserAccount());
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Nothing happens if the dialog is cancelled. Setting FilePath raises TextChanged,
            // which clears the old error before the new file is loaded.
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                FilePath = this.openFileDialog1.FileName;
                FireOfflineFileLoaded(GetUserAccount());
            }
        }

        private void txtOfflinePath_TextChanged(object sender, EventArgs e)
        {
            ShowControlError(txtOfflinePath, null);
        }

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
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.backGroundPanel1 = new BackGroundPanel();
            this.tableCreateAccount = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.DescriptionRTF = new CalnoRix.Controls.Transparent.TransparentRichTextBox();
            this.tableLogin = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnLogin = new DevComponents.DotNetBar.ButtonX();
            this.txtOfflinePath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.pnlBkg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.backGroundPanel1.SuspendLayout();
            this.tableCreateAccount.SuspendLayout();
            this.tableLogin.SuspendLayout();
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
            this.pnlBkg.Size = new System.Drawing.Size(1071, 604);
            this.pnlBkg.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBkg.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBkg.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBkg.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBkg.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBkg.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBkg.Style.GradientAngle = 90;
            this.pnlBkg.TabIndex = 1;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "";
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // backGroundPanel1
            // 
            this.backGroundPanel1.Controls.Add(this.tableCreateAccount);
            this.backGroundPanel1.Controls.Add(this.tableLogin);
            this.backGroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backGroundPanel1.Image = paConsole.UI.Properties.Resources.Right_Upper_Corner;
            this.backGroundPanel1.Location = new System.Drawing.Point(0, 0);
            this.backGroundPanel1.Name = "backGroundPanel1";
            this.backGroundPanel1.Size = new System.Drawing.Size(1071, 604);
            this.backGroundPanel1.TabIndex = 0;
            // 
            // tableCreateAccount
            // 
            this.tableCreateAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableCreateAccount.ColumnCount = 2;
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 53.33333F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.66667F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.Controls.Add(this.DescriptionRTF, 0, 1);
            this.tableCreateAccount.Location = new System.Drawing.Point(50, 110);
            this.tableCreateAccount.Name = "tableCreateAccount";
            this.tableCreateAccount.RowCount = 10;
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableCreateAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableCreateAccount.Size = new System.Drawing.Size(1018, 491);
            this.tableCreateAccount.TabIndex = 1;
            // 
            // DescriptionRTF
            // 
            this.DescriptionRTF.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DescriptionRTF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DescriptionRTF.Enabled = false;
            this.DescriptionRTF.HideSelection = false;
            this.DescriptionRTF.Location = new System.Drawing.Point(3, 93);
            this.DescriptionRTF.Name = "DescriptionRTF";
            this.DescriptionRTF.ReadOnly = true;
            this.tableCreateAccount.SetRowSpan(this.DescriptionRTF, 9);
            this.DescriptionRTF.Rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.DescriptionRTF.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.DescriptionRTF.Size = new System.Drawing.Size(536, 395);
            this.DescriptionRTF.TabIndex = 0;
            this.DescriptionRTF.TabStop = false;
            this.DescriptionRTF.Text = "";
            // 
            // tableLogin
            // 
            this.tableLogin.ColumnCount = 5;
            this.tableLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 131F));
            this.tableLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 484F));
            this.tableLogin.Controls.Add(this.btnLogin, 3, 0);
            this.tableLogin.Controls.Add(this.txtOfflinePath, 1, 1);
            this.tableLogin.Controls.Add(this.labelX1, 0, 1);
            this.tableLogin.Controls.Add(this.btnBrowse, 2, 1);
            this.tableLogin.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLogin.Location = new System.Drawing.Point(0, 0);
            this.tableLogin.Name = "tableLogin";
            this.tableLogin.RowCount = 4;
            this.tableLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLogin.Size = new System.Drawing.Size(1071, 104);
            this.tableLogin.TabIndex = 0;
            // 
            // btnLogin
            // 
            this.btnLogin.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnLogin.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnLogin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnLogin.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnLogin.Image = paConsole.UI.Properties.Resources.Logon_Button_Normal;
            this.btnLogin.Location = new System.Drawing.Point(548, 16);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(2);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.PressedImage = paConsole.UI.Properties.Resources.Logon_Button_Pressed;
            this.tableLogin.SetRowSpan(this.btnLogin, 3);
            this.btnLogin.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnLogin.Size = new System.Drawing.Size(37, 30);
            this.btnLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // txtOfflinePath
            // 
            this.txtOfflinePath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOfflinePath.Border.Class = "TextBoxBorder";
            this.txtOfflinePath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOfflinePath.Location = new System.Drawing.Point(134, 21);
            this.txtOfflinePath.Name = "txtOfflinePath";
            this.txtOfflinePath.Size = new System.Drawing.Size(368, 20);
            this.txtOfflinePath.TabIndex = 0;
            this.txtOfflinePath.TextChanged += new System.EventHandler(this.txtOfflinePath_TextChanged);
            // 
            // labelX1
            // 
            this.labelX1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Arial", 10.2F);
            this.labelX1.ForeColor = System.Drawing.Color.White;
            this.labelX1.Location = new System.Drawing.Point(2, 20);
            this.labelX1.Margin = new System.Windows.Forms.Padding(2);
            this.labelX1.Name = "labelX1";
            this.labelX1.PaddingLeft = 15;
            this.labelX1.Size = new System.Drawing.Size(127, 22);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.labelX1.TabIndex = 7;
            this.labelX1.Text = "Offline file:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.btnBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnBrowse.Location = new System.Drawing.Point(507, 20);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(37, 22);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // WizardOfflineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBkg);
            this.Name = "WizardOfflineControl";
            this.Size = new System.Drawing.Size(1071, 604);
            this.pnlBkg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.backGroundPanel1.ResumeLayout(false);
            this.tableCreateAccount.ResumeLayout(false);
            this.tableLogin.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Carries the account that was loaded; FireOfflineFileLoaded only creates it with a non-null
    /// account.
    /// </summary>
    public class OfflineFileEventArgs : EventArgs
    {
        public UserManagement.DataContracts.UserAccount Account { get; private set; }
        public OfflineFileEventArgs(UserManagement.DataContracts.UserAccount account)
        {
            this.Account = account;
        }
    }
}
