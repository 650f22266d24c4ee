/*
 * Shows the screen for when the online login servers could not be reached, with buttons for Retry,
 * Proxy Settings, Offline Authentication File Request, Offline Login and Exit. Each button's click
 * handler raises AvailabilityResolveAction with the matching eAvailabilityResolveAction and the
 * OperationRequest stored by Init. Init should therefore run before any click, or the event
 * carries a null request. StartWaiting and StopWaiting disable and re-enable the buttons inside
 * pnlFillBottom while the caller is busy.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using paClient.Core.Web;
using paCommon.Core;
using CalnoRix;
using CalnoRix.Configuration;
using CalnoRix.Controls;
using CalnoRix.Controls.Transparent;
using CalnoRix.General;
using CalnoRix.Services;
using LicenseGui;
using System.Drawing.Drawing2D;
using libCalnoRixCommonGUI;
using CalnoRix.Services.IDManager;
using ZalriVio.WCFConnector.Engines;
using paClient.Core;
#endregion

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// LogInWizard WaitForService server control
    /// </summary>
    public class WizardUnAvailableServerControl : UserControl, IWaitForService
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx pnlBkg;
        private BackGroundPanel backGroundPanel1;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevComponents.DotNetBar.ButtonX btnRetry;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.ButtonX btnProxySettings;
        private DevComponents.DotNetBar.ButtonX btnOfflineAuthFile;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.ButtonX btnOfflineLogin;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX4;
        private System.Windows.Forms.sxTransparentPanel pnlFillBottom;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        /// <summary>
        /// This is set by Init and is handed back unchanged in every UnavailableServerEventArgs
        /// raised by FireAvailabilityResolveAction.
        /// </summary>
        private OperationRequest sourceOperationRequest;

        /// <summary>
        /// Default c-tor
        /// </summary>

        public WizardUnAvailableServerControl()
        {
            InitializeComponent();
        }

        public void Init(OperationRequest sourceRequest)
        {
            sourceOperationRequest = sourceRequest;
        }

        void ShowControlError(Control control, string error)
        {
            // When QueueSafeInvoke returns true, the work is left to that call and this method
            // stops. The highlight and error are only applied on the path where it returns false.
            if (this.QueueSafeInvoke(control, error))
                return;
            // A null or empty error sets the highlight to None and clears the provider's message.
            // Any other text gives a red highlight plus that message.
            highlighter1.SetHighlightColor(control, string.IsNullOrEmpty(error) ? DevComponents.DotNetBar.Validator.eHighlightColor.None : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider1.SetError(control, error);
        }
        /// <summary>
        /// Check whether its primary connection controls are set
        /// </summary>
        /// <param name="controls">controls to check</param>
        /// <returns>if any control is set - returns 'false', otherwise 'true'</returns>
        bool IsEmpty(params Control[] controls)
        {
            // Returns true for a null array or when every control's Text is null or empty. The
            // first control with text ends the loop with false; for example, controls with Text ""
            // and "x" give false.
            var res = true;
            if (controls == null)
                return res;
            foreach (var control in controls)
                if (!string.IsNullOrEmpty(control.Text))
                    return false;
            return res;
        }
        /// <summary>
        /// Clear provided controls
        /// </summary>
        /// <param name="controls">controls to clear</param>
        void ClearControls(params Control[] controls)
        {
            // A null array is ignored and nothing is changed.
            if (controls == null)
                return;
            foreach (var control in controls)
                control.Text = String.Empty;
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.Retry);
        }

        private void btnProxySettings_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.ProxySettings);
        }
        private void btnOfflineAuthFile_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.OfflineAuthenticationFile);
        }

        private void btnOfflineLogin_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.OfflineLogin);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            FireAvailabilityResolveAction(eAvailabilityResolveAction.Exit);
        }

        public void StartWaiting()
        {
            // This uses the same QueueSafeInvoke check as ShowControlError, so the disable step
            // runs only when it returns false.
            if (this.QueueSafeInvoke())
                return;
            this.EnableControls(pnlFillBottom, false);
        }

        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;
            this.EnableControls(pnlFillBottom, true);
        }

        private void EnableControls(Control tableLogin, bool p)
        {
            // Only direct children of the given control are visited. Children with TabStop set to
            // false, and any TransparentRichTextBox, keep their current Enabled state.
            foreach (Control c in tableLogin.Controls)
            {
                if ((c.TabStop) && (!(c is TransparentRichTextBox)))
                {
                    c.Enabled = p;
                }
            }
        }

        /// <summary>
        /// This is the backing delegate for the custom add and remove accessors of
        /// AvailabilityResolveAction.
        /// </summary>
        private EventHandler<UnavailableServerEventArgs> avaliabilityResolveActionEvent;
        /// <summary>
        /// Fired when user performs action
        /// </summary>
        public event EventHandler<UnavailableServerEventArgs> AvailabilityResolveAction
        {
            add { avaliabilityResolveActionEvent += value; }
            remove { avaliabilityResolveActionEvent -= value; }
        }

        void FireAvailabilityResolveAction(eAvailabilityResolveAction action)
        {
            // With no subscribers, a button click has no effect.
            if (avaliabilityResolveActionEvent != null)
                avaliabilityResolveActionEvent(this, new UnavailableServerEventArgs(sourceOperationRequest, action));
        }

        #region Overridings

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the container passed to the ErrorProvider and the table layout panel
            // in InitializeComponent, so disposing it releases them too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// A three-by-three table centres pnlFillBottom in its middle cell, which is fixed at 1011
        /// by 495 between two 50% bands. Inside it, the buttons sit in a right-hand column with
        /// TabIndex 0 to 4 from top to bottom, each beside the label that explains it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardUnAvailableServerControl));
            this.pnlBkg = new DevComponents.DotNetBar.PanelEx();
            this.backGroundPanel1 = new BackGroundPanel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.pnlFillBottom = new System.Windows.Forms.sxTransparentPanel();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnOfflineLogin = new DevComponents.DotNetBar.ButtonX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.btnOfflineAuthFile = new DevComponents.DotNetBar.ButtonX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.btnProxySettings = new DevComponents.DotNetBar.ButtonX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.btnRetry = new DevComponents.DotNetBar.ButtonX();
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.pnlBkg.SuspendLayout();
            this.backGroundPanel1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.pnlFillBottom.SuspendLayout();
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
            this.backGroundPanel1.Controls.Add(this.transparentTableLayoutPanel1);
            this.backGroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backGroundPanel1.Image = paConsole.UI.Properties.Resources.Right_Upper_Corner;
            this.backGroundPanel1.Location = new System.Drawing.Point(0, 0);
            this.backGroundPanel1.Name = "backGroundPanel1";
            this.backGroundPanel1.Size = new System.Drawing.Size(1011, 685);
            this.backGroundPanel1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1011F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Controls.Add(this.pnlFillBottom, 1, 1);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(3, 187);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 495F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1011, 495);
            this.transparentTableLayoutPanel1.TabIndex = 3;
            // 
            // pnlFillBottom
            // 
            this.pnlFillBottom.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlFillBottom.Controls.Add(this.btnExit);
            this.pnlFillBottom.Controls.Add(this.labelX9);
            this.pnlFillBottom.Controls.Add(this.btnOfflineLogin);
            this.pnlFillBottom.Controls.Add(this.labelX4);
            this.pnlFillBottom.Controls.Add(this.btnOfflineAuthFile);
            this.pnlFillBottom.Controls.Add(this.labelX3);
            this.pnlFillBottom.Controls.Add(this.btnProxySettings);
            this.pnlFillBottom.Controls.Add(this.labelX2);
            this.pnlFillBottom.Controls.Add(this.labelX1);
            this.pnlFillBottom.Controls.Add(this.btnRetry);
            this.pnlFillBottom.Location = new System.Drawing.Point(3, 3);
            this.pnlFillBottom.Name = "pnlFillBottom";
            this.pnlFillBottom.Size = new System.Drawing.Size(1005, 489);
            this.pnlFillBottom.TabIndex = 2;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = paConsole.UI.Properties.Resources.Logout;
            this.btnExit.ImageTextSpacing = 20;
            this.btnExit.Location = new System.Drawing.Point(715, 381);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(175, 58);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = "Exit";
            this.btnExit.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labelX9
            // 
            this.labelX9.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX9.BackgroundStyle.Class = "";
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX9.Location = new System.Drawing.Point(14, 8);
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(979, 32);
            this.labelX9.TabIndex = 26;
            this.labelX9.Text = "ZalriVio was unable to contact the online login servers";
            // 
            // btnOfflineLogin
            // 
            this.btnOfflineLogin.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOfflineLogin.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOfflineLogin.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOfflineLogin.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnOfflineLogin.Image = paConsole.UI.Properties.Resources.Offline_login2;
            this.btnOfflineLogin.ImageTextSpacing = 20;
            this.btnOfflineLogin.Location = new System.Drawing.Point(715, 302);
            this.btnOfflineLogin.Name = "btnOfflineLogin";
            this.btnOfflineLogin.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnOfflineLogin.Size = new System.Drawing.Size(175, 58);
            this.btnOfflineLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOfflineLogin.TabIndex = 3;
            this.btnOfflineLogin.Text = "Offline Login";
            this.btnOfflineLogin.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnOfflineLogin.Click += new System.EventHandler(this.btnOfflineLogin_Click);
            // 
            // labelX4
            // 
            this.labelX4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX4.Location = new System.Drawing.Point(15, 302);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(654, 58);
            this.labelX4.TabIndex = 38;
            this.labelX4.Text = "If you've already received an Offline Authentication File from CalnoRix, please click the 'Offline Login' button in order to load it and login.";
            this.labelX4.WordWrap = true;
            // 
            // btnOfflineAuthFile
            // 
            this.btnOfflineAuthFile.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOfflineAuthFile.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOfflineAuthFile.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOfflineAuthFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOfflineAuthFile.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnOfflineAuthFile.Image = paConsole.UI.Properties.Resources.Offline_authentication_file_request;
            this.btnOfflineAuthFile.ImageTextSpacing = 20;
            this.btnOfflineAuthFile.Location = new System.Drawing.Point(715, 223);
            this.btnOfflineAuthFile.Name = "btnOfflineAuthFile";
            this.btnOfflineAuthFile.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnOfflineAuthFile.Size = new System.Drawing.Size(175, 58);
            this.btnOfflineAuthFile.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOfflineAuthFile.TabIndex = 2;
            this.btnOfflineAuthFile.Text = "Offline Authentication File Request";
            this.btnOfflineAuthFile.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnOfflineAuthFile.Click += new System.EventHandler(this.btnOfflineAuthFile_Click);
            // 
            // labelX3
            // 
            this.labelX3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX3.Location = new System.Drawing.Point(15, 223);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(654, 58);
            this.labelX3.TabIndex = 37;
            this.labelX3.Text = "If your network is not connected to the Internet, you need to use an Offline Authentication File. Click the 'Offline Authentication File' button in order to submit the request.";
            this.labelX3.WordWrap = true;
            // 
            // btnProxySettings
            // 
            this.btnProxySettings.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnProxySettings.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnProxySettings.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnProxySettings.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnProxySettings.Image = paConsole.UI.Properties.Resources.proxy_settings;
            this.btnProxySettings.ImageTextSpacing = 20;
            this.btnProxySettings.Location = new System.Drawing.Point(715, 144);
            this.btnProxySettings.Name = "btnProxySettings";
            this.btnProxySettings.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnProxySettings.Size = new System.Drawing.Size(175, 58);
            this.btnProxySettings.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnProxySettings.TabIndex = 1;
            this.btnProxySettings.Text = "&Proxy Settings";
            this.btnProxySettings.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnProxySettings.Click += new System.EventHandler(this.btnProxySettings_Click);
            // 
            // labelX2
            // 
            this.labelX2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX2.Location = new System.Drawing.Point(15, 144);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(654, 58);
            this.labelX2.TabIndex = 36;
            this.labelX2.Text = "If your network requires a proxy server for the Internet connectivity, click 'Proxy Settings' in order to review and configure connection details.";
            this.labelX2.WordWrap = true;
            // 
            // labelX1
            // 
            this.labelX1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX1.Location = new System.Drawing.Point(15, 65);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(654, 58);
            this.labelX1.TabIndex = 35;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            this.labelX1.WordWrap = true;
            // 
            // btnRetry
            // 
            this.btnRetry.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRetry.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnRetry.BackColor = System.Drawing.Color.Transparent;
            this.btnRetry.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRetry.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnRetry.Image = paConsole.UI.Properties.Resources.Procedure_icon_32;
            this.btnRetry.ImageTextSpacing = 20;
            this.btnRetry.Location = new System.Drawing.Point(715, 65);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnRetry.Size = new System.Drawing.Size(175, 58);
            this.btnRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRetry.TabIndex = 0;
            this.btnRetry.Text = "&Retry";
            this.btnRetry.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "00000000-0000-0000-0000-000000000000";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // WizardUnAvailableServerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlBkg);
            this.Name = "WizardUnAvailableServerControl";
            this.Size = new System.Drawing.Size(1011, 685);
            this.pnlBkg.ResumeLayout(false);
            this.backGroundPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.pnlFillBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
