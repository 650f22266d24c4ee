/*
 * A base window that derived forms build on: an Office 2007-style form with a padded panel docked
 * at the top holding a ribbon bar, and a status bar docked at the bottom. The constructor builds
 * every control through InitializeComponent. Derived forms reach those controls through the
 * protected fields. MachineSelectedEventArgs carries a ServerInfo as event data.
 */
using System;
using System.IO;
using System.Drawing;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Security.Principal;
using CalnoRix.API;

namespace CalnoRix.Controls
{
    public class MachineSelectedEventArgs : System.EventArgs
    {
        public ServerInfo oServerInfo;

        /// <summary>
        /// Leaves oServerInfo null; both constructors are internal, so only this assembly can
        /// create instances.
        /// </summary>
        internal MachineSelectedEventArgs() { }
        internal MachineSelectedEventArgs(ServerInfo _oServerInfo)
        {
            oServerInfo = _oServerInfo;
        }
    }

    /// <summary>
    /// Ribbon items created below stay outside Controls and menus; only the panel and status bar
    /// are added to the form.
    /// </summary>
    public class frmMainTemplate1 : DevComponents.DotNetBar.Office2007Form
    {
        #region "Public Control"
        protected DevComponents.DotNetBar.ButtonItem buttonItem1;
        protected DevComponents.DotNetBar.RibbonTabItem ribbonTabItem2;
        protected DevComponents.DotNetBar.RibbonTabItem ribbonTabItem1;
        protected Office2007StartButton office2007StartButton1;
        protected System.Windows.Forms.Panel pnlUpperBar;
        protected RibbonBar ribBarUpper;

        protected sxStatusBar sxStatusBar1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        public frmMainTemplate1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Undoes the false hover setting from InitializeComponent; ribBarUpper exists only after
        /// the constructor has run.
        /// </summary>
        protected void MakeBackgroundHoverEnable()
        {
            ribBarUpper.BackgroundHoverEnabled = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container is released only on explicit disposal, not from the
            // finalizer.
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMainTemplate1));
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonTabItem2 = new DevComponents.DotNetBar.RibbonTabItem();
            this.ribbonTabItem1 = new DevComponents.DotNetBar.RibbonTabItem();
            this.pnlUpperBar = new System.Windows.Forms.Panel();
            this.ribBarUpper = new DevComponents.DotNetBar.RibbonBar();
            this.office2007StartButton1 = new DevComponents.DotNetBar.Office2007StartButton();
            this.sxStatusBar1 = new CalnoRix.Controls.sxStatusBar();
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
            this.sxStatusBar1.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.ResizeHandle;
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
            // frmMainTemplate1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.BottomLeftCornerSize = 1;
            this.BottomRightCornerSize = 1;
            this.ClientSize = new System.Drawing.Size(637, 440);
            this.Controls.Add(this.sxStatusBar1);
            this.Controls.Add(this.pnlUpperBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMainTemplate1";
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
