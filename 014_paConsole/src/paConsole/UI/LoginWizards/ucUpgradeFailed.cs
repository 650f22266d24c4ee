/*
 * A login-wizard page shown when downloading an upgrade fails. Init puts the error text in a
 * read-only box and sets the bottom button and hint text to "continue" or "exit", depending on
 * whether the upgrade is mandatory. The control takes no action itself. Exit, retry and continue
 * clicks are raised as ExitClicked, RetryClicked and ContinueClicked for the hosting wizard to
 * handle. StartWaiting and StopWaiting turn the retry and continue controls off and on around a
 * retry. Each of them first passes the call through the shared QueueSafeInvoke helper.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
    public class ucUpgradeFailed : UserControl
    {
        /// <summary>
        /// The {0} placeholder is filled by string.Format in Init. Braces inside errDescription are
        /// not parsed, because it is passed as an argument, and a null description formats as an
        /// empty string.
        /// </summary>
        private string _errMessage = "An error occurred while attempting to download an updated version of ZalriVio. Please check your network configuration and Internet connection settings. You can also try to download the new version manually from our website.\r\n{0}";
        private const string _exitMessage = "or click Exit to close ZalriVio.";
        private const string _continueMessage = "or click continue to use the current version of ZalriVio.";

        public ucUpgradeFailed()
        {
            InitializeComponent();
        }


        public void Init(bool bMustUpgrade, string errDescription)
        {
            txtError.Text = string.Format(_errMessage, errDescription);
            txtError.ForeColor = System.Drawing.Color.Red;
            // In both branches the same btnContinue and its ContinueClicked event are used. Only
            // the button images and the hint beside the retry link change, so the hint reads
            // "...or click Exit" or "...or click continue".
            if (!bMustUpgrade)
            {
                btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
                btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
                lblMoreText.Text = _continueMessage;
            }
            else
            {
                btnContinue.Image = global::paConsole.UI.Properties.Resources.Exit_not_pressed1;
                btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Exit___pressed;
                lblMoreText.Text = _exitMessage;
            }
        }

        public void StartWaiting()
        {
            // If the helper returns true, the method returns at once without changing the controls
            // here. Otherwise it disables them directly.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[0]))
                return;
            disable(btnContinue, false);
            disable(lblRetry, false);
        }

        public void StopWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[0]))
                return;
            disable(btnContinue, true);
            disable(lblRetry, true);
        }

        /// <summary>
        /// Despite its name, this both enables and disables, according to bEnable. It changes only
        /// the direct children of c, and only those with TabStop set that are not
        /// TransparentRichTextBox. Neither c itself nor deeper descendants are touched.
        /// </summary>
        private void disable(Control c, bool bEnable)
        {
            foreach (Control child in c.Controls)
            {
                if (child.TabStop && !(child is CalnoRix.Controls.Transparent.TransparentRichTextBox))
                {
                    child.Enabled = bEnable;
                }
            }

        }

        #region Exit button

        public event EventHandler ExitClicked;
        private void AndleExitClicked()
        {
            // With no subscribers, the click does nothing.
            if (ExitClicked != null)
                ExitClicked(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            AndleExitClicked();
        }
        #endregion

        #region Retry button
        private void lblRetry_Click(object sender, EventArgs e)
        {
            HandleRetryClicked();
        }

        public event EventHandler RetryClicked;
        private void HandleRetryClicked()
        {
            if (RetryClicked != null)
                RetryClicked(this, EventArgs.Empty);
        }
        #endregion
        #region Continue button
        private void btnContinue_Click(object sender, EventArgs e)
        {
            HandleContinueClicked();
        }

        public event EventHandler ContinueClicked;
        private void HandleContinueClicked()
        {
            if (ContinueClicked != null)
                ContinueClicked(this, EventArgs.Empty);
        }
        /// <summary>
        /// Makes the Return key on the focused continue button behave like a click. Every other key
        /// is ignored, as is a sender that is not a Control.
        /// </summary>
        private void btnContinue_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;

            Control senderControl = sender as Control;
            if (senderControl == null) return;
            btnContinue_Click(null, null);
        }
        #endregion

        /// <summary>
        /// The components container owns designer-created components such as loginStyleManager1, so
        /// disposing it releases them along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a fixed 720x450 page. The loginStyleManager1 keys such as
        /// "HeaderLabel" and "InformationLabel" group controls for styling. waitControl starts
        /// hidden, and lblMoreText starts with the continue hint until Init changes it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtError = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.lblRetry = new DevComponents.DotNetBar.LabelX();
            this.lblMoreText = new DevComponents.DotNetBar.LabelX();
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtError
            // 
            this.txtError.BackColor = System.Drawing.Color.White;
            this.txtError.Border.Class = "TextBoxBorder";
            this.txtError.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtError.DisabledBackColor = System.Drawing.Color.White;
            this.txtError.ForeColor = System.Drawing.Color.Black;
            this.txtError.Location = new System.Drawing.Point(24, 156);
            this.loginStyleManager1.SetLoginKeyComponent(this.txtError, null);
            this.loginStyleManager1.SetLoginKeyControl(this.txtError, null);
            this.txtError.Multiline = true;
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            this.txtError.Size = new System.Drawing.Size(642, 180);
            this.txtError.TabIndex = 8;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 63;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblRetry
            // 
            this.lblRetry.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRetry.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRetry.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblRetry.Location = new System.Drawing.Point(24, 342);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblRetry, "InnerLinksLablel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblRetry, "InnerLinksLablel");
            this.lblRetry.Name = "lblRetry";
            this.lblRetry.Size = new System.Drawing.Size(194, 18);
            this.lblRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.lblRetry.TabIndex = 68;
            this.lblRetry.Text = "Click here to retry download";
            this.lblRetry.Click += new System.EventHandler(this.lblRetry_Click);
            // 
            // lblMoreText
            // 
            this.lblMoreText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMoreText.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblMoreText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblMoreText.Location = new System.Drawing.Point(220, 342);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblMoreText, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblMoreText, "InformationLabel");
            this.lblMoreText.Name = "lblMoreText";
            this.lblMoreText.Size = new System.Drawing.Size(446, 18);
            this.lblMoreText.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.lblMoreText.TabIndex = 69;
            this.lblMoreText.Text = "or click continue to use the current version of ZalriVio.";
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnContinue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnContinue.DisabledImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
            this.btnContinue.Location = new System.Drawing.Point(595, 412);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnContinue, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnContinue, null);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnContinue.Size = new System.Drawing.Size(112, 39);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnContinue.TabIndex = 70;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            this.btnContinue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.btnContinue_KeyUp);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(561, 411);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 41);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.waitControl.TabIndex = 71;
            this.waitControl.Visible = false;
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(458, 38);
            this.labelX9.TabIndex = 72;
            this.labelX9.Text = "ZalriVio Software Update";
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(420, 26);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 9;
            this.labelX1.Text = "Upgrade process failed for the following reason:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 91;
            this.pictureBox1.TabStop = false;
            // 
            // ucUpgradeFailed
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.lblMoreText);
            this.Controls.Add(this.lblRetry);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.txtError);
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucUpgradeFailed";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.Controls.TextBoxX txtError;
        private paConsole.UI.Wizards.SpacedLabel labelX1;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.LabelX lblRetry;
        private DevComponents.DotNetBar.LabelX lblMoreText;
        private DevComponents.DotNetBar.ButtonX btnContinue;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.LabelX labelX9;
        private LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
