/*
 * Shows modal message dialogs through static methods and returns the button the user chose as a
 * DialogResult. Each static call builds a new form and stores it in a shared static field. It then
 * sets the caption, text, icon and buttons and blocks in ShowDialog; the click handlers write a
 * shared static result and close the form, and the caller returns that value. Buttons come from
 * one of three sources: the designer's button1/button2 pair (optionally relabelled Yes/No), a
 * single centred OK button on its own panel, or ButtonX controls created at run time in the layout
 * table. The ShowMessage overloads first read a per-user registry key and may return an answer
 * without showing anything.
 */
using DevComponents.DotNetBar.Metro;
using Microsoft.Win32;
using Scheduling;
using CalnoRix.Controls.Transparent;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls.Templates
{
    public class sxMessageBox : MetroForm
    {
        /// <summary>
        /// Per-user key path under HKEY_CURRENT_USER, built from the application's company and
        /// product names. Every registry read and write in this class uses this path, with the
        /// caller's sValue as the value name.
        /// </summary>
        private static string s_RegistryLocation = string.Format(@"Software\{0}\{1}\", Application.CompanyName, Application.ProductName);
        /// <summary>
        /// Result shared by all dialogs. The click handlers set it before closing, and every Show
        /// method returns it after ShowDialog. Only the Yes/No overloads reset it (to Cancel)
        /// before showing; the others return whatever it holds when ShowDialog returns.
        /// </summary>
        private static DialogResult s_DialogResult;
        /// <summary>
        /// Instance most recently created by a static Show method. ShowMessageIcon writes the
        /// picture through this field rather than through this, so it must be assigned before that
        /// call.
        /// </summary>
        private static sxMessageBox s_sxMessageBox;
        /// <summary>
        /// Registry value name for this instance, copied from the caller in the ShowMessage
        /// overloads. AddValueInRegistry writes under this name and under this name plus
        /// "_DialogResult".
        /// </summary>
        private string sValue;
        /// <summary>
        /// Added to the label height to size the window in ShowOkMessage, and in ShowYesNoMessage
        /// when no height is given. With the designer label height of 133, the window height
        /// becomes 168.
        /// </summary>
        private static int s_messageMinHgt = 35;
        private System.ComponentModel.IContainer components;
        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblMessage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panelForOneButton;
        private System.Windows.Forms.Button buttonOK;
        /// <summary>
        /// Decides the tab order of the run-time and relabelled Yes/No/Cancel buttons. It starts as
        /// Cancel, so overloads that never set it put No or Cancel first in tab order.
        /// </summary>
        private eDefaultButton DefaultButton = eDefaultButton.Cancel;

        #region Constructor
        public sxMessageBox()
        {
            this.InitializeComponent();
            // Set for every instance here; some overloads set it again, and one turns it off.
            this.TopMost = true;
            // Makes the designer OK/Cancel pair the starting layout. ShowOkButton later reverses
            // each step to switch to the single centred button.
            hideSingleButtonPanel();
        }

        #endregion

        #region Events
        /// <summary>
        /// buttonOK belongs to the single-button panel. Like btnOK_Click, it records OK in the
        /// shared field before closing.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            s_DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        private void btnNo_Click(object sender, EventArgs e)
        {
            s_DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }
        private void btnYes_Click(object sender, EventArgs e)
        {
            s_DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.Close();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            s_DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// The designer labels button1 "OK", so this routes to the OK path. buttonYes swaps this
        /// handler for btnYes_Click when the pair is relabelled.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }
        /// <summary>
        /// The designer labels button2 "Cancel", so this routes to the Cancel path. buttonYes swaps
        /// it for btnNo_Click.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            btnCancel_Click(sender, e);
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            s_DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Called directly by ShowButton with null sender and args, not raised as an event. It adds
        /// two run-time ButtonX controls to row 3 of the table, Yes in column 2 and No in column 3,
        /// each wired to the handler that records its result.
        /// </summary>
        private void buttonYesNo_Click(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.ButtonX btnYes = new DevComponents.DotNetBar.ButtonX();
            btnYes.AccessibleRole = AccessibleRole.PushButton;
            btnYes.Location = new Point(111, 120);
            btnYes.Size = new Size(75, 23);
            btnYes.Text = "Yes";
            btnYes.Click += new EventHandler(this.btnYes_Click);
            this.transparentTableLayoutPanel1.Controls.Add(btnYes, 2, 3);
            DevComponents.DotNetBar.ButtonX btnNo = new DevComponents.DotNetBar.ButtonX();
            btnNo.AccessibleRole = AccessibleRole.PushButton;
            btnNo.Location = new Point(111, 120);
            btnNo.Size = new Size(75, 23);
            btnNo.Text = "No";
            btnNo.Click += new EventHandler(this.btnNo_Click);
            this.transparentTableLayoutPanel1.Controls.Add(btnNo, 3, 3);
            // Tab order follows DefaultButton. For the field's initial value, Cancel, which has no
            // button here, the default branch puts No first.
            switch (DefaultButton)
            {
                case eDefaultButton.Yes:
                    btnYes.TabIndex = 0;
                    btnNo.TabIndex = 1;
                    break;
                case eDefaultButton.No:
                    btnNo.TabIndex = 0;
                    btnYes.TabIndex = 1;
                    break;
                default:
                    btnNo.TabIndex = 0;
                    btnYes.TabIndex = 1;
                    break;
            }
        }
        /// <summary>
        /// Like buttonYesNo_Click but with a Cancel button as well; it is also invoked from
        /// ShowButton with null arguments.
        /// </summary>
        private void buttonYesNoCancel_Click(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.ButtonX btnYes = new DevComponents.DotNetBar.ButtonX();
            btnYes.AccessibleRole = AccessibleRole.PushButton;
            btnYes.Location = new Point(111, 120);
            btnYes.Size = new Size(75, 23);
            btnYes.Text = "Yes";
            btnYes.Click += new EventHandler(this.btnYes_Click);
            btnYes.TabStop = true;
            btnYes.TabIndex = 2;
            this.transparentTableLayoutPanel1.Controls.Add(btnYes, 2, 3);
            DevComponents.DotNetBar.ButtonX btnNo = new DevComponents.DotNetBar.ButtonX();
            btnNo.AccessibleRole = AccessibleRole.PushButton;
            btnNo.Location = new Point(111, 120);
            btnNo.Size = new Size(75, 23);
            btnNo.Text = "No";
            btnNo.Click += new EventHandler(this.btnNo_Click);
            btnYes.TabStop = true;
            btnYes.TabIndex = 1;
            this.transparentTableLayoutPanel1.Controls.Add(btnNo, 2, 3);
            DevComponents.DotNetBar.ButtonX btnCancel = new DevComponents.DotNetBar.ButtonX();
            btnCancel.AccessibleRole = AccessibleRole.PushButton;
            btnCancel.Location = new Point(111, 120);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
            btnYes.TabStop = true;
            btnYes.TabIndex = 0;
            this.transparentTableLayoutPanel1.Controls.Add(btnCancel, 2, 3);
            // The final tab order is fixed here. Yes gives Yes, Cancel, No; No gives No, Cancel,
            // Yes; any other value, including Cancel, gives Cancel, No, Yes.
            switch (DefaultButton)
            {
                case eDefaultButton.Yes:
                    btnYes.TabIndex = 0;
                    btnNo.TabIndex = 2;
                    btnCancel.TabIndex = 1;
                    break;
                case eDefaultButton.No:
                    btnNo.TabIndex = 0;
                    btnCancel.TabIndex = 1;
                    btnYes.TabIndex = 2;
                    break;
                default:
                    btnCancel.TabIndex = 0;
                    btnNo.TabIndex = 1;
                    btnYes.TabIndex = 2;
                    break;
            }
        }
        /// <summary>
        /// Adds run-time OK and Cancel ButtonX controls in columns 2 and 3 of row 3. Unlike the
        /// Yes/No builders it sets no tab order, so DefaultButton has no effect on this set.
        /// </summary>
        private void buttonOKCancel_Click(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.ButtonX btnOK = new DevComponents.DotNetBar.ButtonX();
            btnOK.AccessibleRole = AccessibleRole.PushButton;
            btnOK.Location = new Point(111, 120);
            btnOK.Size = new Size(75, 23);
            btnOK.Text = "OK";
            this.transparentTableLayoutPanel1.Controls.Add(btnOK, 2, 3);
            btnOK.BackColor = Color.FromArgb((int)233, (int)239, (int)243);
            btnOK.ForeColor = Color.FromArgb((int)233, (int)239, (int)243);
            btnOK.Click += new EventHandler(this.btnOK_Click);
            DevComponents.DotNetBar.ButtonX btnCancel = new DevComponents.DotNetBar.ButtonX();
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(206, 120);
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
            btnCancel.Size = new Size(75, 23);
            btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.transparentTableLayoutPanel1.Controls.Add(btnCancel, 3, 3);
        }

        #endregion

        #region ShowMessage
        #region ShowMessage(sMessage, sCaption, sValue, eButton, eDefault, eIcon)
        /// <summary>
        /// Full ShowMessage. sValue names a registry flag that, when true, suppresses the dialog
        /// and returns a fixed answer chosen by the button set.
        /// </summary>
        public static DialogResult ShowMessage(string sMessage, string sCaption, string sValue, eMessageButton eButton, eDefaultButton eDefault, eMessageIcon eIcon)
        {
            // OpenSubKey returns null when the key does not exist; that leaves the flag false and
            // the dialog is shown.
            RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(s_RegistryLocation);
            bool hideMessageAndReturnOKCancel = false;

            if (oRegistryKey != null)
            {
                // GetValue returns null for a missing value, and Convert.ToBoolean(null) is false.
                // A DWORD of 1, as AddValueInRegistry writes, reads back as true. A string value
                // must parse as "True" or "False", otherwise Convert throws.
                hideMessageAndReturnOKCancel = Convert.ToBoolean(oRegistryKey.GetValue(sValue));
            }

            if (hideMessageAndReturnOKCancel)
            {
                // With the flag set, OK and OkCancel give OK, and the two Yes/No sets give Yes.
                // Any other button value falls through and the dialog is shown anyway.
                if (eButton == eMessageButton.OK || eButton == eMessageButton.OkCancel)
                    return DialogResult.OK;
                else if (eButton == eMessageButton.YesNo || eButton == eMessageButton.YesNoCancel)
                    return DialogResult.Yes;
            }

            // A new form for each call. Overwriting the static field makes ShowMessageIcon, which
            // writes through it, target this instance.
            s_sxMessageBox = new sxMessageBox();
            // DefaultButton must be set before ShowButton, because the Yes/No builders read it
            // when fixing tab order.
            s_sxMessageBox.DefaultButton = eDefault;
            s_sxMessageBox.sValue = sValue;
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowMessageIcon(eIcon);
            s_sxMessageBox.ShowButton(eButton);
            // ShowDialog blocks until a handler closes the form. The result then comes from the
            // shared static field, not from ShowDialog's own return value.
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowMessage(sMessage, sCaption, sValue, eButton, eIcon)
        /// <summary>
        /// Same as the overload above but leaves DefaultButton at Cancel. As a result, Yes/No puts
        /// No first in tab order and Yes/No/Cancel puts Cancel first.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage(string sMessage, string sCaption, string sValue, eMessageButton eButton, eMessageIcon eIcon)
        {
            RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(s_RegistryLocation);
            bool hideMessageAndReturnOKCancel = false;

            if (oRegistryKey != null)
            {
                hideMessageAndReturnOKCancel = Convert.ToBoolean(oRegistryKey.GetValue(sValue));
            }

            if (hideMessageAndReturnOKCancel)
            {
                if (eButton == eMessageButton.OK || eButton == eMessageButton.OkCancel)
                    return DialogResult.OK;
                else if (eButton == eMessageButton.YesNo || eButton == eMessageButton.YesNoCancel)
                    return DialogResult.Yes;
            }

            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.sValue = sValue;
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowMessageIcon(eIcon);
            s_sxMessageBox.ShowButton(eButton);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowMessage(sMessage, sCaption, sValue, bRememberAnswer, eButton, eDefault, eIcon)
        /// <summary>
        /// Remembered-answer variant: when the flag named by sValue is true, it returns the stored
        /// answer instead of a fixed one.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage(string sMessage, string sCaption, string sValue, bool bRememberAnswer, eMessageButton eButton, eDefaultButton eDefault, eMessageIcon eIcon)
        {
            RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(s_RegistryLocation);
            bool hideMessageAndReturnOKCancel = false;

            if (oRegistryKey != null)
            {
                hideMessageAndReturnOKCancel = Convert.ToBoolean(oRegistryKey.GetValue(sValue));
            }

            if (hideMessageAndReturnOKCancel)
            {
                // Reads sValue + "_DialogResult" as an integer and casts it to DialogResult.
                // AddValueInRegistry stores the enum's numeric value there, so a stored 6 comes
                // back as Yes and 7 as No. A missing value converts to 0, which is
                // DialogResult.None. oRegistryKey cannot be null here, since the flag can only be
                // true after a value was read from it.
                return (DialogResult)Convert.ToInt32(oRegistryKey.GetValue(sValue + "_DialogResult"));
            }

            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.DefaultButton = eDefault;
            s_sxMessageBox.sValue = sValue;
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowMessageIcon(eIcon);
            s_sxMessageBox.ShowButton(eButton);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowMessage(sMessage, sCaption, sValue, bRememberAnswer, eButton, eIcon)
        /// <summary>
        /// Same as the overload above without a default button, so tab order falls back to the
        /// Cancel case.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage(string sMessage, string sCaption, string sValue, bool bRememberAnswer, eMessageButton eButton, eMessageIcon eIcon)
        {
            RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(s_RegistryLocation);
            bool hideMessageAndReturnOKCancel = false;

            if (oRegistryKey != null)
            {
                hideMessageAndReturnOKCancel = Convert.ToBoolean(oRegistryKey.GetValue(sValue));
            }

            if (hideMessageAndReturnOKCancel)
            {
                return (DialogResult)Convert.ToInt32(oRegistryKey.GetValue(sValue + "_DialogResult"));
            }

            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.sValue = sValue;
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowMessageIcon(eIcon);
            s_sxMessageBox.ShowButton(eButton);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowOKCanelMessage(sMessage, sCaption)
        /// <summary>
        /// Sets no buttons, so the designer pair stays as laid out. button1 "OK" returns OK through
        /// button1_Click, and button2 "Cancel" returns Cancel through button2_Click. No message
        /// icon is set.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKCanelMessage(string sMessage, string sCaption)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }
        #endregion

        #region ShowOKCanelMessage(sMessage, sCaption, icon, height, width)
        /// <summary>
        /// Uses the same designer OK/Cancel pair as the overload above, with a message icon and an
        /// explicit window size.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKCanelMessage(string sMessage, string sCaption, eMessageIcon icon, int height, int width)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowMessageIcon(icon);
            // Size covers the whole window, frame and title bar included, so the client area is
            // smaller than width by height.
            s_sxMessageBox.Size = new System.Drawing.Size(width, height);
            s_sxMessageBox.TopMost = true;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowOkMessage(sMessage, sCaption, eDefault)
        /// <summary>
        /// Single-OK dialog whose height is s_messageMinHgt plus the label's current height.
        /// </summary>
        public static DialogResult ShowOkMessage(string sMessage, string sCaption, eDefaultButton eDefault, eMessageIcon messageIcon)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowMessageIcon(messageIcon);
            s_sxMessageBox.Size = new System.Drawing.Size(s_sxMessageBox.Size.Width, s_messageMinHgt + s_sxMessageBox.lblMessage.Height);
            s_sxMessageBox.DefaultButton = eDefault;
            // ShowDesignerButtons(OK) hides button2. ShowOKButtonInCenter(true) then shows the
            // single-button panel and hides button1 as well, so only buttonOK remains.
            // DefaultButton changes nothing visible for a lone OK.
            s_sxMessageBox.ShowDesignerButtons(eMessageButton.OK);
            s_sxMessageBox.ShowOKButtonInCenter(true);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }
        #endregion

        #region ShowOKMessage(sMessage, sCaption)
        /// <summary>
        /// ShowButton(OK) goes through ShowOKButtonInCenter(true), so only the centred buttonOK is
        /// visible.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKMessage(string sMessage, string sCaption)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowButton(eMessageButton.OK);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }
        #endregion

        #region ShowOKMessage(sMessage, sCaption, icon, centerButton)
        /// <summary>
        /// With centerButton false, a run-time ButtonX is added in column 3 of row 3 instead of
        /// using the panel. button2 is hidden either way.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKMessage(string sMessage, string sCaption, eMessageIcon icon, bool centerButton = true)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;          
            s_sxMessageBox.ShowMessageIcon(icon);
            s_sxMessageBox.ShowButton(eMessageButton.OK);
            s_sxMessageBox.ShowOKButtonInCenter(centerButton);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowOKMessage(sMessage, sCaption, icon, height, centerButton)
        /// <summary>
        /// Sets no button set of its own, so with centerButton false the run-time OK sits beside
        /// the designer's button1, which is still labelled OK. TopMost is turned off here,
        /// overriding the constructor.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKMessage(string sMessage, string sCaption, eMessageIcon icon, int height, bool centerButton = true)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowMessageIcon(icon);
            s_sxMessageBox.Size = new System.Drawing.Size(s_sxMessageBox.Size.Width, height);
            s_sxMessageBox.ShowOKButtonInCenter(centerButton);
            s_sxMessageBox.TopMost = false;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowOKMessage(sMessage, sCaption, icon, height, width)
        /// <summary>
        /// Calls ShowOkButton directly to show only the centred buttonOK after sizing the window to
        /// width by height.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowOKMessage(string message, string caption, eMessageIcon icon, int height, int width, bool centerButton = true)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = message;
            s_sxMessageBox.Text = caption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.ShowMessageIcon(icon);
            s_sxMessageBox.Size = new System.Drawing.Size(width, height);
            s_sxMessageBox.ShowOkButton();
            s_sxMessageBox.TopMost = true;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }
        #endregion

        #region ShowYesNoMessage(sMessage, sCaption, eDefault)
        /// <summary>
        /// Relabels the designer pair as Yes and No. ControlBox is turned off, so the title bar
        /// offers no close button.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowYesNoMessage(string sMessage, string sCaption, eDefaultButton eDefault)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.DefaultButton = eDefault;
            s_sxMessageBox.ShowDesignerButtons(eMessageButton.YesNo);
            s_sxMessageBox.ControlBox = false;
            // The static field still holds the previous dialog's answer. Resetting it means Cancel
            // is returned if the form closes without Yes or No being clicked.
            s_DialogResult = DialogResult.Cancel;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }

        #endregion

        #region ShowYesNoMessage(sMessage, sCaption, eDefault , Image )
        /// <summary>
        /// Shows the caller's image directly in pictureBox1 instead of a stock icon; height sets
        /// the window height.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowYesNoMessage(string sMessage, string sCaption, eDefaultButton eDefault, Image img, int height)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = true;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.pictureBox1.Image = img;
            s_sxMessageBox.DefaultButton = eDefault;
            s_sxMessageBox.ShowDesignerButtons(eMessageButton.YesNo);
            s_sxMessageBox.ControlBox = false;
            s_DialogResult = DialogResult.Cancel;
            s_sxMessageBox.Size = new System.Drawing.Size(s_sxMessageBox.Size.Width, height);
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }


        #endregion

        #region ShowYesNoMessage(sMessage, sCaption, eDefault, eMessageIcon icon, bool showFormIcon = false, int height = 0)
        /// <summary>
        /// showFormIcon controls the window icon, and centerText centres the label text. A height
        /// of 0, the default, means the window height is derived from the label.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowYesNoMessage(string sMessage, string sCaption, eDefaultButton eDefault, eMessageIcon icon, bool showFormIcon = false, int height = 0, bool centerText = false)
        {
            s_sxMessageBox = new sxMessageBox();
            s_sxMessageBox.lblMessage.Text = sMessage;
            s_sxMessageBox.Text = sCaption;
            s_sxMessageBox.ShowIcon = showFormIcon;
            s_sxMessageBox.Icon = AppResources.Zalrivio;
            s_sxMessageBox.DefaultButton = eDefault;
            s_sxMessageBox.ShowDesignerButtons(eMessageButton.YesNo);
            s_sxMessageBox.ControlBox = false;
            s_DialogResult = DialogResult.Cancel;
            s_sxMessageBox.ShowMessageIcon(icon);
            // For example, height 0 with the designer label height of 133 gives 35 + 133 = 168,
            // while height 200 gives 200.
            s_sxMessageBox.Size = new System.Drawing.Size(s_sxMessageBox.Size.Width, height > 0 ? height : s_messageMinHgt + s_sxMessageBox.lblMessage.Height);
            if (centerText)
                s_sxMessageBox.lblMessage.TextAlignment = StringAlignment.Center;
            s_sxMessageBox.ShowDialog();
            return s_DialogResult;
        }
        #endregion

        #endregion

        #region Private Methodes
        /// <summary>
        /// Writes the flag and answer the ShowMessage overloads read. The value named sValue is set
        /// to 1 (an Int32, stored as a DWORD), and sValue + "_DialogResult" is set to the numeric
        /// result. CreateSubKey opens the key, or creates it if missing.
        /// </summary>
        private void AddValueInRegistry()
        {
            RegistryKey oRegistryKey = Registry.CurrentUser.CreateSubKey(s_RegistryLocation);
            oRegistryKey.SetValue(sValue, 1);
            // For an enum, GetHashCode yields its underlying integer, so Yes stores 6 and OK
            // stores 1. The remembered-answer overloads cast the stored number back.
            oRegistryKey.SetValue(sValue + "_DialogResult", s_DialogResult.GetHashCode(), RegistryValueKind.DWord);
        }
        /// <summary>
        /// Maps a button set to one of the run-time builders, which run before ShowDialog so their
        /// buttons exist at the first layout. Any other value leaves the designer OK/Cancel pair as
        /// it is.
        /// </summary>
        private void ShowButton(eMessageButton eMessageButton)
        {
            switch (eMessageButton)
            {
                case eMessageButton.OK:
                    ShowOKButtonInCenter(true);
                    break;
                case eMessageButton.OkCancel:
                    buttonOKCancel_Click(null, null);
                    break;
                case eMessageButton.YesNo:
                    buttonYesNo_Click(null, null);
                    break;
                case eMessageButton.YesNoCancel:
                    buttonYesNoCancel_Click(null, null);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Works on the designer's button1/button2 pair rather than creating buttons. OK hides
        /// button2, leaving button1 as OK; YesNo relabels both. Any other value leaves them as OK
        /// and Cancel.
        /// </summary>
        private void ShowDesignerButtons(eMessageButton eMessageButton)
        {
            if (eMessageButton == eMessageButton.OK)
            {
                this.button2.Visible = false;
            }
            else if (eMessageButton == eMessageButton.YesNo)
            {
                buttonYes();
            }
        }
        /// <summary>
        /// With centerButton true, the single-button panel is used. Otherwise a ButtonX wired to
        /// btnOK_Click goes into column 3 of row 3. button2 is hidden in both cases.
        /// </summary>
        private void ShowOKButtonInCenter(bool centerButton = true)
        {
            if (centerButton)
            {
                ShowOkButton();
            }
            else
            {
                DevComponents.DotNetBar.ButtonX btnOK = new DevComponents.DotNetBar.ButtonX();
                btnOK.AccessibleRole = AccessibleRole.PushButton;
                btnOK.Location = new Point(200, 120);
                btnOK.Size = new Size(75, 23);
                btnOK.Text = "OK";
                btnOK.Click += new EventHandler(this.btnOK_Click);
                this.transparentTableLayoutPanel1.Controls.Add(btnOK, 3, 3);
            }
            this.button2.Visible = false;
        }
        /// <summary>
        /// Switches to the single-button layout. The panel spanning all six columns of the bottom
        /// row is docked to fill and brought to front, so it covers the designer pair, which is
        /// also hidden.
        /// </summary>
        private void ShowOkButton()
        {
            panelForOneButton.Dock = DockStyle.Fill;
            panelForOneButton.AutoSize = true;
            buttonOK.Size = new Size(75, 23);
            // Centres the button in the panel, shifted right by half the panel's left offset. With
            // the designer width of 296, Left of 48 and button width 75, this gives 148 - 37 + 24
            // = 135; integer division drops the half pixel of 75/2.
            buttonOK.Left = panelForOneButton.Width / 2 - buttonOK.Width / 2 + panelForOneButton.Left / 2;
            this.button1.Visible = false;
            this.button2.Visible = false;
            this.buttonOK.Visible = true;
            panelForOneButton.Visible = true;
            this.panelForOneButton.BringToFront();
            this.buttonOK.BringToFront();
            this.panelForOneButton.Invalidate();
        }

        /// <summary>
        /// Hides the panel and buttonOK and sends them behind the other controls so the designer
        /// pair shows. ShowOkButton undoes each of these steps.
        /// </summary>
        private void hideSingleButtonPanel()
        {
            buttonOK.Visible = false;
            this.panelForOneButton.Visible = false;
            this.panelForOneButton.Anchor = AnchorStyles.None;
            this.panelForOneButton.SendToBack();
            this.buttonOK.SendToBack();
        }

        /// <summary>
        /// Picks a stock icon and converts it to a bitmap for the picture box. Any value without a
        /// case leaves the picture box unchanged.
        /// </summary>
        private void ShowMessageIcon(eMessageIcon eIcon)
        {
            switch (eIcon)
            {
                case eMessageIcon.Warning:
                    // Writes through s_sxMessageBox, not this. Every caller first assigns the
                    // static field to the same instance it calls this on.
                    s_sxMessageBox.pictureBox1.Image = AppResources.Warning.ToBitmap();
                    break;
                case eMessageIcon.Error:
                    s_sxMessageBox.pictureBox1.Image = AppResources.Error.ToBitmap();
                    break;
                case eMessageIcon.Information:
                    s_sxMessageBox.pictureBox1.Image = AppResources.Information.ToBitmap();
                    break;
                case eMessageIcon.Question:
                    s_sxMessageBox.pictureBox1.Image = AppResources.Question.ToBitmap();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns the designer pair into Yes and No. Each old handler is removed before the new one
        /// is added; -= with a new delegate to the same method and target removes the existing
        /// subscription. As a result, a click records only Yes or No and does not also run the OK
        /// or Cancel path.
        /// </summary>
        private void buttonYes()
        {
            this.button1.Text = "Yes";
            this.button1.Click -= new System.EventHandler(this.button1_Click);
            this.button1.Click += new System.EventHandler(this.btnYes_Click);
            this.button2.Text = "No";
            this.button2.Click -= new System.EventHandler(this.button2_Click);
            this.button2.Click += new System.EventHandler(this.btnNo_Click);

            // Same tab order rule as buttonYesNo_Click: the default branch, which includes Cancel,
            // puts No first.
            switch (DefaultButton)
            {
                case eDefaultButton.Yes:
                    this.button1.TabIndex = 0;
                    this.button2.TabIndex = 1;
                    break;
                case eDefaultButton.No:
                    this.button2.TabIndex = 0;
                    this.button1.TabIndex = 1;
                    break;
                default:
                    this.button2.TabIndex = 0;
                    this.button1.TabIndex = 1;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container needs explicit disposal here. base.Dispose disposes the
            // child controls, including the ButtonX instances added to the table at run time.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sxMessageBox));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblMessage = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panelForOneButton = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelForOneButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(355, 174);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.Etched;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 6;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.Controls.Add(this.lblMessage, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.button1, 2, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.button2, 3, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.panelForOneButton, 0, 2);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.ForeColor = System.Drawing.Color.Black;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "tableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(355, 174);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblMessage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.lblMessage, 4);
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.ForeColor = System.Drawing.Color.Black;
            this.lblMessage.Location = new System.Drawing.Point(48, 3);
            this.lblMessage.Name = "lblMessage";
            this.transparentTableLayoutPanel1.SetRowSpan(this.lblMessage, 2);
            this.lblMessage.SingleLineColor = System.Drawing.Color.Transparent;
            this.lblMessage.Size = new System.Drawing.Size(296, 133);
            this.lblMessage.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.lblMessage.TabIndex = 10;
            this.lblMessage.Text = "Message";
            this.lblMessage.WordWrap = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.ForeColor = System.Drawing.Color.Black;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.transparentTableLayoutPanel1.SetRowSpan(this.pictureBox1, 2);
            this.pictureBox1.Size = new System.Drawing.Size(39, 133);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.Color.Black;
            this.button1.Location = new System.Drawing.Point(108, 142);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(74, 23);
            this.button1.TabIndex = 11;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.ForeColor = System.Drawing.Color.Black;
            this.button2.Location = new System.Drawing.Point(188, 142);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(74, 23);
            this.button2.TabIndex = 12;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panelForOneButton
            // 
            this.panelForOneButton.BackColor = System.Drawing.Color.Transparent;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.panelForOneButton, 6);
            this.panelForOneButton.Controls.Add(this.buttonOK);
            this.panelForOneButton.ForeColor = System.Drawing.Color.Black;
            this.panelForOneButton.Location = new System.Drawing.Point(48, 122);
            this.panelForOneButton.Name = "panelForOneButton";
            this.panelForOneButton.Size = new System.Drawing.Size(296, 29);
            this.panelForOneButton.TabIndex = 13;
            this.panelForOneButton.Visible = false;
            // 
            // buttonOK
            // 
            this.buttonOK.ForeColor = System.Drawing.Color.Black;
            this.buttonOK.Location = new System.Drawing.Point(97, 0);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(88, 29);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Visible = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // sxMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(355, 174);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "sxMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelForOneButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
