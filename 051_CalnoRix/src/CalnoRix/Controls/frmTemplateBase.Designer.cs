using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace CalnoRix.Controls
{
    /// <summary>
    /// Summary description for frmTemplate_DotNetBar.
    /// </summary>
    public class frmTemplateBase : DevComponents.DotNetBar.Office2007Form
    {
        // class names
        protected DevComponents.DotNetBar.ButtonItem buttonItem1;
        protected DevComponents.DotNetBar.RibbonTabItem ribbonTabItem2;
        protected DevComponents.DotNetBar.RibbonTabItem ribbonTabItem1;
        protected DevComponents.DotNetBar.Office2007StartButton office2007StartButton1;
        protected System.Windows.Forms.Panel pnlUpperBar;
        protected DevComponents.DotNetBar.RibbonBar ribBarUpper;
        protected sxStatusBar sxStatusBar1;



        protected System.Windows.Forms.Panel pnlBKG;

        #region Controls
        private bool m_bAntiFlicker = true;
        public bool bAntiFlicker
        {
            get { return m_bAntiFlicker; }
            set
            {
                m_bAntiFlicker = value;
            }
        }
        sxAntiFlicker antiFlicker;
        #endregion
        #region Singular thing
        void WMMessagesDisplay(Message m)
        {
            if (m.ToString().Contains("WM_GETTEXT")) return;
            if (m.ToString().Contains("WM_STYLECHA")) return;
            if (m.ToString().Contains("WM_SETREDRAW")) return;
            if (m.ToString().Contains("WM_NCPAINT")) return;
            if (m.ToString().Contains("WM_WINDOWPOSCHA")) return;
            if (m.ToString().Contains("NCHITTEST")) return;
            if (m.ToString().Contains("NCMOUSEMOVE")) return;
            if (m.ToString().Contains("WM_ACTIVATE")) return;
            if (m.ToString().Contains("WM_NCACTIVATE")) return;
            if (m.ToString().Contains("WM_ERASE")) return;
            if (m.ToString().Contains("WM_SETCURSOR")) return;
            if (m.ToString().Contains("ACTIVATEAPP")) return;
        }
        #endregion


        public frmTemplateBase()
        {
            InitializeComponent();
            antiFlicker = new sxAntiFlicker(this, pnlBKG);
            this.TitleText = Application.ProductName + " v" + Application.ProductVersion;
        }
        #region Anti Flicker code
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool PInvokeSendMessage(
            IntPtr handle, int msg, int param1, int param2);
        private int mFreezePainting = 0;
        private const int WM_SETREDRAW = 0x0B;
        protected bool FreezePainting
        {
            get
            {
                return mFreezePainting > 0;
            }
            set
            {
                if (value)
                {
                    if (this.IsHandleCreated && this.Visible)
                    {
                        if (mFreezePainting++ == 0)
                            PInvokeSendMessage(this.Handle, WM_SETREDRAW, 0, 0);
                    }
                }
                else
                {
                    if (mFreezePainting == 0)
                        return;
                    if (--mFreezePainting == 0)
                    {
                        PInvokeSendMessage(this.Handle, WM_SETREDRAW, 1, 0);
                        this.Invalidate(true);
                    }
                }
            }

        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        protected void MakeBackgroundHoverEnable()
        {
            this.ribBarUpper.BackgroundHoverEnabled = true;
        }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTemplateBase));
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonTabItem2 = new DevComponents.DotNetBar.RibbonTabItem();
            this.ribbonTabItem1 = new DevComponents.DotNetBar.RibbonTabItem();
            this.pnlUpperBar = new System.Windows.Forms.Panel();
            this.ribBarUpper = new DevComponents.DotNetBar.RibbonBar();
            this.office2007StartButton1 = new DevComponents.DotNetBar.Office2007StartButton();
            this.pnlBKG = new System.Windows.Forms.Panel();
            this.sxStatusBar1 = new sxStatusBar();
            this.pnlUpperBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sxStatusBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonItem1
            // 
            this.buttonItem1.ImagePaddingHorizontal = 8;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ribbonTabItem2});
            this.buttonItem1.Text = "buttonItem1";
            // 
            // ribbonTabItem2
            // 
            this.ribbonTabItem2.ImagePaddingHorizontal = 8;
            this.ribbonTabItem2.Name = "ribbonTabItem2";
            this.ribbonTabItem2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ribbonTabItem1});
            this.ribbonTabItem2.Text = "ribbonTabItem2";
            // 
            // ribbonTabItem1
            // 
            this.ribbonTabItem1.Checked = true;
            this.ribbonTabItem1.ImagePaddingHorizontal = 8;
            this.ribbonTabItem1.Name = "ribbonTabItem1";
            this.ribbonTabItem1.Text = "ribbonTabItem1";
            // 
            // pnlUpperBar
            // 
            this.pnlUpperBar.Controls.Add(this.ribBarUpper);
            this.pnlUpperBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUpperBar.Location = new System.Drawing.Point(0, 0);
            this.pnlUpperBar.Name = "pnlUpperBar";
            this.pnlUpperBar.Padding = new System.Windows.Forms.Padding(3);
            this.pnlUpperBar.Size = new System.Drawing.Size(637, 96);
            this.pnlUpperBar.TabIndex = 7;
            // 
            // ribBarUpper
            // 
            this.ribBarUpper.AutoOverflowEnabled = true;
            this.ribBarUpper.BackgroundHoverEnabled = false;
            this.ribBarUpper.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribBarUpper.ItemSpacing = 5;
            this.ribBarUpper.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.ribBarUpper.Location = new System.Drawing.Point(3, 3);
            this.ribBarUpper.Name = "ribBarUpper";
            this.ribBarUpper.Size = new System.Drawing.Size(631, 90);
            this.ribBarUpper.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ribBarUpper.TabIndex = 7;
            this.ribBarUpper.ThemeAware = true;
            this.ribBarUpper.TitleVisible = false;
            // 
            // office2007StartButton1
            // 
            this.office2007StartButton1.AutoExpandOnClick = true;
            this.office2007StartButton1.CanCustomize = false;
            this.office2007StartButton1.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.office2007StartButton1.Image = ((System.Drawing.Image)(resources.GetObject("office2007StartButton1.Image")));
            this.office2007StartButton1.ImagePaddingHorizontal = 2;
            this.office2007StartButton1.ImagePaddingVertical = 2;
            this.office2007StartButton1.Name = "office2007StartButton1";
            this.office2007StartButton1.ShowSubItems = false;
            this.office2007StartButton1.Text = "&File";
            // 
            // pnlBKG
            // 
            this.pnlBKG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBKG.Location = new System.Drawing.Point(0, 96);
            this.pnlBKG.Margin = new System.Windows.Forms.Padding(3,1,3,3);
            this.pnlBKG.Name = "pnlBKG";
            this.pnlBKG.Padding = new System.Windows.Forms.Padding(3);
            this.pnlBKG.Size = new System.Drawing.Size(637, 315);
            this.pnlBKG.TabIndex = 9;
            // 
            // sxStatusBar1
            // 
            this.sxStatusBar1.AccessibleDescription = "DotNetBar Bar ()";
            this.sxStatusBar1.AccessibleName = "DotNetBar Bar";
            this.sxStatusBar1.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
            this.sxStatusBar1.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            this.sxStatusBar1.bShowOpacitySlider = true;
            this.sxStatusBar1.bShowProgressBar = true;
            this.sxStatusBar1.bShowCalnoRixButton = true;
            this.sxStatusBar1.bShowThemChooser = true;
            this.sxStatusBar1.bShowWaitingPic = true;
            this.sxStatusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sxStatusBar1.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Caption;
            this.sxStatusBar1.ItemSpacing = 5;
            this.sxStatusBar1.Location = new System.Drawing.Point(0, 411);
            this.sxStatusBar1.Name = "sxStatusBar1";
            this.sxStatusBar1.Size = new System.Drawing.Size(637, 29);
            this.sxStatusBar1.Stretch = true;
            this.sxStatusBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.sxStatusBar1.TabIndex = 8;
            this.sxStatusBar1.TabStop = false;
            this.sxStatusBar1.Text = "sxStatusBar1";
            // 
            // frmTemplateBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.BottomLeftCornerSize = 1;
            this.BottomRightCornerSize = 1;
            this.ClientSize = new System.Drawing.Size(637, 440);
            this.Controls.Add(this.pnlBKG);
            this.Controls.Add(this.sxStatusBar1);
            this.Controls.Add(this.pnlUpperBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmTemplateBase";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Template Form";
            this.TopLeftCornerSize = 1;
            this.TopRightCornerSize = 1;
            this.pnlUpperBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sxStatusBar1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
