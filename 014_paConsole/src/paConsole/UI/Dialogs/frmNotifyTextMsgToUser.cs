/*
 * Shows a server-supplied message in a modal dialog and remembers, per message, whether it should
 * open again. Show reads a DWORD named by sMessageId. A missing or zero value maps to
 * DialogResult.None and lets the dialog open; any stored non-zero result is returned in place of
 * showing it. After the dialog closes, Show writes the result back according to the checkbox and
 * eShowUntil. Init fills the form from the message body, choosing label or rich text, an icon, an
 * optional fixed size and the single OK button that returns Yes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.Controls.AboutDialog;
using DevComponents.DotNetBar;
using System.Diagnostics;
using DevComponents.DotNetBar.Metro;
using CalnoRix.Controls.Transparent;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Modal notice for one TorraBexMessage. Whether it opens again is kept per sMessageId as a
    /// DWORD under the current user's NOTIFICATION_TO_USER registry key.
    /// </summary>
    public class frmNotifyTextMsgToUser : MetroForm
    {
        /// <summary>
        /// Owns timer1 and transparentTableLayoutPanel1, which InitializeComponent creates with
        /// this container, so Dispose releases them through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.LabelX lblText;
        /// <summary>
        /// Visible only when bAllowToDismiss is set. Show reads its Checked state after ShowDialog
        /// returns but before the using block disposes the form.
        /// </summary>
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbDontShowAgain;
        private DevComponents.DotNetBar.PanelEx panel2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private NonSelectableRichTextBox richText;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        /// <summary>
        /// Enabled at design time with a 500 ms interval, so it ticks once the dialog's message
        /// loop runs; the tick handler disables it again.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        public frmNotifyTextMsgToUser()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns the stored result when the message is suppressed, otherwise the dialog's result.
        /// A null message throws before any registry access.
        /// </summary>
        public static DialogResult Show(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage)
        {
            if (oTorraBexMessage == null)
            {
                throw new ArgumentNullException("TorraBexMessage parameter is null.");
            }
            // None doubles as "nothing stored", because GetRegistryValue returns 0 for an absent
            // value and (DialogResult)0 is None.
            DialogResult ret = System.Windows.Forms.DialogResult.None;
            // Read errors are swallowed, so a failing registry read leaves ret as it was and
            // normally lets the message show.
            try
            {
                if (oTorraBexMessage.bAllowToDismiss)
                {
                    ret = GetRegistryValue(oTorraBexMessage, ret);
                }

                if (ret == System.Windows.Forms.DialogResult.None)
                {
                    // MessageDisplayOnce and UserPressOK make the same registry check as
                    // bAllowToDismiss, so a value saved under any of these rules suppresses the
                    // message under the others too.
                    if (oTorraBexMessage.eShowUntil == UserManagement.DataContracts.ShowUntil.MessageDisplayOnce)
                    {
                        ret = GetRegistryValue(oTorraBexMessage, ret);
                    }
                    else if (oTorraBexMessage.eShowUntil == UserManagement.DataContracts.ShowUntil.UserPressOK)
                    {
                        ret = GetRegistryValue(oTorraBexMessage, ret);
                    }
                    

                }
            }
            catch (Exception)
            {
            }
            if (ret == System.Windows.Forms.DialogResult.None)
            {
                // The form is created only when no stored result was found; ShowInTaskbar is
                // turned on here, overriding the designer's false.
                using (frmNotifyTextMsgToUser frm = new frmNotifyTextMsgToUser())
                {
                    frm.Init(oTorraBexMessage);
                    frm.BringToFront();
                    frm.ShowInTaskbar = true;
                    ret = frm.ShowDialog();
                    // Saving can run twice for one dialog when the box is checked and eShowUntil
                    // is MessageDisplayOnce. Both writes store the same value, so the order does not
                    // matter.
                    if (frm.ckbDontShowAgain.Checked)
                    {
                        SaveRegistryKey(oTorraBexMessage, ret);
                    }
                    // MessageDisplayOnce always stores the result. Even a close with the window's X
                    // (DialogResult.Cancel, non-zero) suppresses later showings.
                    if (oTorraBexMessage.eShowUntil == UserManagement.DataContracts.ShowUntil.MessageDisplayOnce)
                    {
                        SaveRegistryKey(oTorraBexMessage, ret);
                    }
                    if (oTorraBexMessage.eShowUntil == UserManagement.DataContracts.ShowUntil.UserPressOK)
                    {
                        // UserPressOK stores only the OK button's result (Yes), so closing any
                        // other way shows the message again next time.
                        if(ret==System.Windows.Forms.DialogResult.Yes)
                            SaveRegistryKey(oTorraBexMessage, ret);
                    }
                    

                }
            }
            return ret;
        }

        /// <summary>
        /// Shows the message without reading or writing the registry, and discards the dialog
        /// result. The checkbox may still appear, but its state is never saved.
        /// </summary>
        public static void ShowTemporary(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage)
        {

            if (oTorraBexMessage == null)
            {
                throw new ArgumentNullException("TorraBexMessage parameter is null.");
            }
            using (frmNotifyTextMsgToUser frm = new frmNotifyTextMsgToUser())
            {
                frm.Init(oTorraBexMessage);
                frm.BringToFront();
                frm.ShowInTaskbar = true;
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it if absent. A null sMessageId writes nothing,
        /// and any registry error is swallowed, so a failed save just means the message can show
        /// again.
        /// </summary>
        private static void SaveRegistryKey(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage, DialogResult ret)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(WelteTia.MessagesConsts.NOTIFICATION_TO_USER))
                {
                    string key = oTorraBexMessage.sMessageId;
                    if (oTorraBexMessage.sMessageId != null)
                    {
                        // Stores the DialogResult as its integer value, for example Yes becomes 6,
                        // which GetRegistryValue later casts back.
                        rk.SetValue(key, (int)ret, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the incoming ret unchanged when the key does not exist or sMessageId is null;
        /// otherwise returns the stored value, with 0 (None) when the name is absent.
        /// </summary>
        private static DialogResult GetRegistryValue(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage, DialogResult ret)
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(WelteTia.MessagesConsts.NOTIFICATION_TO_USER))
            {
                if (rk != null)
                {
                    string key = oTorraBexMessage.sMessageId;
                    if (oTorraBexMessage.sMessageId != null)
                    {
                        int dres = Convert.ToInt32(rk.GetValue(key, 0));
                        ret = (DialogResult)dres;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Must run before ShowDialog: it sets the OK button's Tag, which button_Click unboxes as a
        /// DialogResult.
        /// </summary>
        private void Init(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage)
        {
            ckbDontShowAgain.Visible = oTorraBexMessage.bAllowToDismiss;
            MessageBoxIcon icon = MessageBoxIcon.None;
            // With no message body the caption and text stay at their designer defaults and no
            // icon is shown.
            if (oTorraBexMessage.oMessageBody != null)
            {
                this.Text = oTorraBexMessage.oMessageBody.sCaption;
                if (oTorraBexMessage.oMessageBody.eTextType == UserManagement.DataContracts.ZalriVioMessageTextType.Simple)
                {
                    SetText(oTorraBexMessage.oMessageBody.sBody);
                }
                else
                {
                    SetRichText(oTorraBexMessage.oMessageBody.sBody);
                }
                switch (oTorraBexMessage.oMessageBody.eNotificationLevel)
                {
                    case UserManagement.DataContracts.NotificationLevel.Information:
                        icon = MessageBoxIcon.Asterisk;
                        break;
                    case UserManagement.DataContracts.NotificationLevel.Error:
                        icon = MessageBoxIcon.Hand;
                        break;
                    case UserManagement.DataContracts.NotificationLevel.Warning:
                        icon = MessageBoxIcon.Exclamation;
                        break;
                    case UserManagement.DataContracts.NotificationLevel.None:
                    default:
                        break;
                }
            }
            InitIcon(icon);
            InitButtons(oTorraBexMessage);
            // An explicit size is applied only when both dimensions are non-zero, and it replaces
            // any height that SetText or SetRichText added.
            if (oTorraBexMessage.oMessageBody != null && oTorraBexMessage.oMessageBody.iMessageHeight != 0 && oTorraBexMessage.oMessageBody.iMessageWidth != 0)
            {
                this.Size = new Size(oTorraBexMessage.oMessageBody.iMessageWidth, oTorraBexMessage.oMessageBody.iMessageHeight);
            }
        }

        /// <summary>
        /// Grows the form when the text does not fit the label. Example: 300 characters with 120
        /// fitting gives ratio 2.5, (int)(1.5) is 1, so the form gains 153 + 20 = 173 pixels. Any
        /// ratio below 2 adds only 20.
        /// </summary>
        private void SetText(string p)
        {
            lblText.Visible = true;
            richText.Visible = false;
            lblText.Text = p;
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = lblText.TextAlignment;
            stringFormat.LineAlignment = lblText.TextLineAlignment;
            int charactersFitted;
            int linesFilled;
            using (Graphics g = lblText.CreateGraphics())
            {
                SizeF layoutSize = new System.Drawing.SizeF(lblText.Width, lblText.Height);
                g.MeasureString(p, lblText.Font, layoutSize, stringFormat, out charactersFitted, out linesFilled);
                // The charactersFitted > 0 test keeps the division from running with a zero
                // divisor.
                if (charactersFitted < p.Length && charactersFitted > 0)
                {
                    double ratio = (double)p.Length / (double)charactersFitted;
                    int xtra = lblText.Height * (int)(ratio - 1) + 20;
                    this.Height += xtra;
                }
            }
        }

        /// <summary>
        /// Same growth rule as SetText, but it measures the raw string given to Rtf, control words
        /// included, with a default StringFormat and the rich text box's font.
        /// </summary>
        private void SetRichText(string p)
        {
            lblText.Visible = false;
            richText.Visible = true;
            richText.Rtf = p;
            StringFormat stringFormat = new StringFormat();
            int charactersFitted;
            int linesFilled;
            using (Graphics g = richText.CreateGraphics())
            {
                SizeF layoutSize = new System.Drawing.SizeF(richText.Width, richText.Height);
                g.MeasureString(p, richText.Font, layoutSize, stringFormat, out charactersFitted, out linesFilled);
                if (charactersFitted < p.Length && charactersFitted > 0)
                {
                    double ratio =  (double)p.Length / (double)charactersFitted;
                    int xtra = richText.Height * (int)(ratio - 1) + 20;
                    this.Height += xtra;
                }
            }
        }

        private void InitButtons(UserManagement.DataContracts.TorraBexMessage oTorraBexMessage)
        {
            // OK returns Yes, and UserPressOK depends on that value to save its acknowledgment.
            SetButton(buttonX1, DialogResult.Yes, "OK");
        }

        /// <summary>
        /// The "&amp;" prefix makes the first letter an Alt mnemonic. The Tag carries the result
        /// that button_Click gives the form.
        /// </summary>
        private void SetButton(ButtonX btn, DialogResult dr, string sText)
        {
            btn.Text = "&" + sText;
            btn.Tag = dr;
        }
        /// <summary>
        /// Sizes the button to the measured text width plus 15 pixels of padding.
        /// </summary>
        private void SetButtonWidth(ButtonX btn, string text)
        {
            using (Graphics g = btn.CreateGraphics())
            {
                SizeF size = g.MeasureString(text, btn.Font);

                btn.Width = (int)size.Width + 15;
            }
        }

        /// <summary>
        /// Takes the caption from the enum name, so DialogResult.Cancel becomes "&amp;Cancel".
        /// </summary>
        private void SetButton(ButtonX btn, DialogResult dr)
        {
            btn.Text = "&" + dr.ToString();
            btn.Tag = dr;
        }
        /// <summary>
        /// Icons other than the four handled leave the picture box empty, which is what None from
        /// Init produces.
        /// </summary>
        private void InitIcon(MessageBoxIcon messageBoxIcon)
        {
            switch (messageBoxIcon)
            {
                case MessageBoxIcon.Hand:
                    pictureBox1.Image = paConsole.UI.Properties.Resources.Error1.ToBitmap();
                    break;
                case MessageBoxIcon.Asterisk:
                    pictureBox1.Image = paConsole.UI.Properties.Resources.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    pictureBox1.Image = paConsole.UI.Properties.Resources.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    pictureBox1.Image = paConsole.UI.Properties.Resources.Warning.ToBitmap();
                    break;
                default:
                    break;
                
            }
        }
        private void button_Click(object sender, EventArgs e)
        {
            ButtonX btn = sender as ButtonX;
            if (btn != null)
            {
                // Assumes Tag holds a boxed DialogResult set by SetButton. Setting DialogResult on
                // a modal form ends ShowDialog with that value.
                this.DialogResult = (DialogResult)(btn).Tag;
                this.Close();
            }
        }
        /// <summary>
        /// Runs FlashForm.Flashing once and then stops the timer, so the flash happens a single
        /// time about 500 ms after the dialog starts.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            FlashForm.Flashing(this);
            this.timer1.Enabled = false;
        }

        private void richText_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                Uri uri;
                // Only absolute http, https and mailto links are passed to Process.Start; anything
                // else is just traced.
                if (Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri) &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
                {
                    System.Diagnostics.Process.Start(uri.AbsoluteUri);
                }
                else
                {
                    Trace.WriteLine("richText_LinkClicked: link not opened. " + e.LinkText);
                }
            }
            catch (Exception e1)
            {
                // Failures while opening a link are written to the trace instead of being raised
                // to the user.
                Trace.WriteLine("Error during richText_LinkClicked. " + sxDebug.GetRecursiveException(e1));
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only on an explicit Dispose, not when running from
            // a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a fill panel with a left icon strip, the text area and the bottom checkbox, above
        /// a 25-pixel footer. The footer's seven-column table puts the OK button in column 5, the
        /// third 80-pixel slot, at the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNotifyTextMsgToUser));
            this.panel1 = new System.Windows.Forms.Panel();
            this.ckbDontShowAgain = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.richText = new NonSelectableRichTextBox();
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.panel2 = new DevComponents.DotNetBar.PanelEx();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.panel1.Controls.Add(this.ckbDontShowAgain);
            this.panel1.Controls.Add(this.richText);
            this.panel1.Controls.Add(this.lblText);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(430, 153);
            this.panel1.TabIndex = 1;
            // 
            // ckbDontShowAgain
            // 
            this.ckbDontShowAgain.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.ckbDontShowAgain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbDontShowAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ckbDontShowAgain.FocusCuesEnabled = false;
            this.ckbDontShowAgain.ForeColor = System.Drawing.Color.Black;
            this.ckbDontShowAgain.Location = new System.Drawing.Point(73, 126);
            this.ckbDontShowAgain.Name = "ckbDontShowAgain";
            this.ckbDontShowAgain.Size = new System.Drawing.Size(357, 27);
            this.ckbDontShowAgain.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.ckbDontShowAgain.TabIndex = 0;
            this.ckbDontShowAgain.Text = "Don\'t show this message again";
            // 
            // richText
            // 
            this.richText.AcceptsTab = true;
            this.richText.BackColor = System.Drawing.Color.White;
            this.richText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richText.ForeColor = System.Drawing.Color.Black;
            this.richText.Location = new System.Drawing.Point(73, 0);
            this.richText.Name = "richText";
            this.richText.ReadOnly = true;
            this.richText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richText.Size = new System.Drawing.Size(357, 153);
            this.richText.TabIndex = 3;
            this.richText.Tag = "";
            this.richText.Text = "";
            this.richText.LinkClicked += richText_LinkClicked;
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = System.Drawing.Color.Black;
            this.lblText.Location = new System.Drawing.Point(73, 0);
            this.lblText.Name = "lblText";
            this.lblText.PaddingTop = 20;
            this.lblText.Size = new System.Drawing.Size(357, 153);
            this.lblText.TabIndex = 2;
            this.lblText.Text = "[Message]";
            this.lblText.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblText.WordWrap = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(73, 153);
            // 
            // 
            // 
            this.panel2.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panel2.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panel2.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.ForeColor = System.Drawing.Color.Black;
            this.pictureBox1.Location = new System.Drawing.Point(10, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(53, 91);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 7;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.Controls.Add(this.buttonX1, 5, 0);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.ForeColor = System.Drawing.Color.Black;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(430, 25);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.buttonX1.Location = new System.Drawing.Point(343, 3);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(74, 19);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.buttonX1.TabIndex = 1;
            this.buttonX1.Click += new System.EventHandler(this.button_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx1.Location = new System.Drawing.Point(0, 153);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(430, 25);
            // 
            // 
            // 
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmNotifyTextMsgToUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 178);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNotifyTextMsgToUser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
            
        }


        #endregion


    }
}
