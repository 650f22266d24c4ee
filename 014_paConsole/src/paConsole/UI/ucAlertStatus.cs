/*
 * Banner control that picks one alert from the online status, the managed-computer count, the
 * session count and the promotion data, shows matching text, color and close button, and reports
 * clicks and visibility changes through events. Init decides the status and SettingControl applies
 * it. A per-user registry flag for each status can suppress that status, and the AlertStatus
 * instance holding this state is the same object passed in every event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using UserManagement.DataContracts;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.Enums;
using UserManagement.Promotions;

namespace paConsole.UI {
    public class ucAlertStatus : UserControl {
        

        public event EventHandler<AlertStatusEventArgs> AlertStatusClicked;
        public event EventHandler AlertClosedClicked;
        public event EventHandler<AlertStatusEventArgs> AlertVisibilityChanged;

        /// <summary>
        /// Format for registry value names, where {0} becomes the e_AlertStatus member name, e.g.
        /// AlertStatusDontShow_GetYourFreeTShirt.
        /// </summary>
        public const string
            Const_AlertStatusDontShow = "AlertStatusDontShow_{0}";

        private IContainer components = null;
        private LabelX lblText;
        private PictureBox picBox;
        private System.Windows.Forms.Button btnClose;

        private AlertStatus m_oAlertStatus = new AlertStatus();
        private Color NoLicenseColor = Color.FromArgb(255, 255, 128);
        private Color HavePromotionColor = Color.FromArgb(177, 232, 151);

        public ucAlertStatus() {
            InitializeComponent();
        }

        /// <summary>
        /// The 5 in this text matches the computer threshold in Init, so change both together.
        /// </summary>
        private static readonly string LicenceStatusText = "Add at least 5 managed machines to claim your free license. Click here…";

        /// <summary>
        /// Key path relative to HKEY_CURRENT_USER, so the flags are kept per Windows user.
        /// </summary>
        private static readonly string AlertStatusRegistryPath = String.Format(@"SOFTWARE\CalnoRix\{0}\Console", "ZalriVio");


        private void OnAlertStatusClicked() {
            if (AlertStatusClicked != null) {
                AlertStatusClicked(this, new AlertStatusEventArgs(m_oAlertStatus));
            }
        }

        private void OnAlertClosedClicked() {
            if (AlertClosedClicked != null) {
                AlertClosedClicked(this, EventArgs.Empty);
            }
        }

        private void OnAlertVisibilityChanged() {
            if (AlertVisibilityChanged != null) {
                AlertVisibilityChanged(this, new AlertStatusEventArgs(m_oAlertStatus));
            }
        }

        /// <summary>
        /// Returns whether the banner should be shown. Evaluation with fewer than 5 computers asks
        /// for more computers. Otherwise only Online with promotion data goes on, and the session
        /// count compared with ConditionValue picks the progress message or the reward. For
        /// example, ConditionValue 10 with 12 sessions gives GetYourFreeTShirt and marks the
        /// progress status as don't-show.
        /// </summary>
        public bool Init(OnlineStatus eOnlineStatus, Int32 iComputersCount, Int32 iSessionsCount, PromotionInfo oPromotionInfo) {
            bool oldVisible = m_oAlertStatus.Visible;
            m_oAlertStatus.OnlineStatus = eOnlineStatus;
            m_oAlertStatus.ComputersCount = iComputersCount;
            m_oAlertStatus.PromotionInfo = oPromotionInfo;

            if (eOnlineStatus == OnlineStatus.Evaluation && iComputersCount < 5) {
                m_oAlertStatus.eAlertStatus = e_AlertStatus.AddComputersToUntilRegister;
            } else {
                //Check if has free T-Shirt promotion
                if (eOnlineStatus != OnlineStatus.Online || m_oAlertStatus.PromotionInfo == null) {
                    // Returning here skips SettingControl, so the label, color, close button and
                    // Visible flag keep whatever the previous call set.
                    m_oAlertStatus.eAlertStatus = e_AlertStatus.None;
                    return false;
                }
                if (iSessionsCount < Convert.ToInt32(m_oAlertStatus.PromotionInfo.ConditionValue)) {
                    m_oAlertStatus.eAlertStatus = e_AlertStatus.LessThanPromotionConditionValue;
                } else {
                    // Once the condition is met, the progress banner is suppressed for this user,
                    // so it stays hidden even if the session count later falls.
                    SetAlertDontShow(e_AlertStatus.LessThanPromotionConditionValue, true);
                    m_oAlertStatus.eAlertStatus = e_AlertStatus.GetYourFreeTShirt;
                }
            }

            // SettingControl runs before the don't-show check, so the text and Visible flag are
            // updated even when Init then returns false without raising AlertVisibilityChanged.
            SettingControl();
            if (GetAlertStatusDontShow(m_oAlertStatus.eAlertStatus)) {
                return false;
            }
            if (m_oAlertStatus.Visible != oldVisible) {
                OnAlertVisibilityChanged();
            }
            return m_oAlertStatus.Visible;
        }

        /// <summary>
        /// Only the two promotion statuses offer the close button; None marks the alert not visible
        /// without changing the text or color.
        /// </summary>
        private void SettingControl() {
            btnClose.Visible = false;
            switch (m_oAlertStatus.eAlertStatus) {
                case e_AlertStatus.AddComputersToUntilRegister:
                    lblText.Text = LicenceStatusText;
                    this.BackColor = NoLicenseColor;

                    btnClose.Visible = false;
                    m_oAlertStatus.Visible = true;
                    break;
                case e_AlertStatus.LessThanPromotionConditionValue:
                    lblText.Text = LessThanPromotionConditionValueText;
                    btnClose.Visible = true;
                    this.BackColor = HavePromotionColor;
                    m_oAlertStatus.Visible = true;
                    break;
                case e_AlertStatus.GetYourFreeTShirt:
                    lblText.Text = GetYourFreeTShirtText;
                    btnClose.Visible = true;
                    this.BackColor = HavePromotionColor;
                    m_oAlertStatus.Visible = true;
                    break;
                default:
                    m_oAlertStatus.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Reads the flag only if the key exists, and a missing key or value or any error counts as
        /// false, so the alert shows. SetAlertDontShow writes the bool in its string form, which
        /// Convert.ToBoolean reads back.
        /// </summary>
        private static Boolean GetAlertStatusDontShow(e_AlertStatus eAlertStatus) {
            bool bRegValue = false;
            try {
              if (Registry.CurrentUser.OpenSubKey(AlertStatusRegistryPath) != null) // have key
                {
                string strValueName = String.Format(Const_AlertStatusDontShow, eAlertStatus.ToString());
                bRegValue = Convert.ToBoolean(Registry.GetValue(@"HKEY_CURRENT_USER\" + AlertStatusRegistryPath, strValueName, false));
            }
          }catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("Error during get GetAlertDontShow. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
            return bRegValue;
        }

        /// <summary>
        /// PreText is used as a format string with ConditionValue as {0}; the result is null when
        /// there is no promotion.
        /// </summary>
        public string LessThanPromotionConditionValueText
        {
            get
            {
                if (m_oAlertStatus == null || m_oAlertStatus.PromotionInfo == null) return null;
                return String.Format(m_oAlertStatus.PromotionInfo.PreText, m_oAlertStatus.PromotionInfo.ConditionValue);
            }
        }

        /// <summary>
        /// Same formatting as above, but with PostText.
        /// </summary>
        public string GetYourFreeTShirtText
        {
            get
            {
                if (m_oAlertStatus == null || m_oAlertStatus.PromotionInfo == null) return null;
                return String.Format(m_oAlertStatus.PromotionInfo.PostText, m_oAlertStatus.PromotionInfo.ConditionValue);
            }
        }

        /// <summary>
        /// Clicks on the label, the icon and the control's own surface all land here.
        /// </summary>
        private void OnControl_Click(object sender, EventArgs e) {
            OnAlertStatusClicked();
        }
      
        /// <summary>
        /// Only raises the event; nothing here writes the don't-show flag, which
        /// SetAlertStatusDontShow does when it is called.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e) {
            OnAlertClosedClicked();
        }

        /// <summary>
        /// Static so a flag can be set without an instance; it creates the key if missing, then
        /// writes the value, and errors are only traced.
        /// </summary>
        public static void SetAlertDontShow(e_AlertStatus eAlertStatus, Boolean dontShow) {
            try {
                string strValueName = String.Format(Const_AlertStatusDontShow, eAlertStatus.ToString());
                //if -> does not have key -> create a new one 
                if (Registry.CurrentUser.OpenSubKey(AlertStatusRegistryPath) == null)
                    Registry.CurrentUser.CreateSubKey(AlertStatusRegistryPath);

                //write registry value
                Registry.SetValue(@"HKEY_CURRENT_USER\" + AlertStatusRegistryPath, strValueName, dontShow);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("Error during get SetAlertDontShow. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        public void SetAlertStatusDontShow(e_AlertStatus eAlertStatus) {
            SetAlertDontShow(eAlertStatus, true);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblText = new LabelX();
            this.picBox = new PictureBox();
            this.btnClose = new System.Windows.Forms.Button();
            ((ISupportInitialize)(this.picBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.BackColor = Color.Transparent;
            this.lblText.BackgroundStyle.Class = "";
            this.lblText.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblText.Location = new Point(32, 0);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(679, 25);
            this.lblText.TabIndex = 5;
            this.lblText.Text = "Text...";
            this.lblText.Click += new EventHandler(this.OnControl_Click);
            // 
            // picBox
            // 
            this.picBox.Dock = DockStyle.Left;
            this.picBox.Image = Properties.Resources.Evaluation_icon;
            this.picBox.Location = new Point(0, 0);
            this.picBox.Name = "picBox";
            this.picBox.Padding = new System.Windows.Forms.Padding(4, 4, 0, 0);
            this.picBox.Size = new Size(32, 25);
            this.picBox.TabIndex = 4;
            this.picBox.TabStop = false;
            this.picBox.Click += new EventHandler(this.OnControl_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.Dock = DockStyle.Right;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnClose.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Image = Properties.Resources.Delete;
            this.btnClose.Location = new Point(711, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(29, 25);
            this.btnClose.TabIndex = 6;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // ucAlertStatus
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(255, 255, 128);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.picBox);
            this.Cursor = Cursors.Hand;
            this.Name = "ucAlertStatus";
            this.Size = new Size(740, 25);
            this.Click += new EventHandler(this.OnControl_Click);
            ((ISupportInitialize)(this.picBox)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Mutable banner state; because events carry this same instance, handlers see its current
    /// values rather than a copy.
    /// </summary>
    public class AlertStatus {
        public OnlineStatus OnlineStatus { get; set; }
        public Int32 ComputersCount { get; set; }
        private bool m_Visible;
        public bool Visible {
            get {
                return m_Visible;
            }
            set {
                m_Visible = value;
            }
        }
        public e_AlertStatus eAlertStatus { get; set; }
        private PromotionInfo m_oPromotionInfo;
        public PromotionInfo PromotionInfo
        {
            get { return m_oPromotionInfo; }
            set { m_oPromotionInfo = value; }
        }
    }

    public class AlertStatusEventArgs : EventArgs {
        private AlertStatus m_oAlertStatus;
        public AlertStatusEventArgs(AlertStatus alertStatus) {
            this.AlertStatus = alertStatus;
        }

        public AlertStatus AlertStatus {
            get {
                return m_oAlertStatus;
            }
            set {
                m_oAlertStatus = value;
            }
        }
    }
}
