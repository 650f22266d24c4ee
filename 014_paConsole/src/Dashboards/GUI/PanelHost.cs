/*
 * Hosts two panels for callers to fill: Content fills the body of the control, and Legend sits
 * inside a DotNetBar bar docked at the bottom, which can auto-hide. CaptionText sends one string
 * to both the bar and its dock item. The bar's cancelable BeforeAutoHideHidden notification is
 * raised again as a plain event through a private delegate. PanelHostDesigner makes both panels
 * editable at design time.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevComponents.DotNetBar;
using System.Drawing;

#endregion

namespace Dashboards.GUI
{
    [Designer(typeof (PanelHostDesigner))]
    public class PanelHost : UserControl
    {
        #region

        #region Private Fields

        /// <summary>
        /// Backing delegate for the BeforeAutoHideHidden event; it stays null until a handler is
        /// added.
        /// </summary>
        private EventHandler _EventHandler;
        /// <summary>
        /// Last caption accepted; it starts null, so the first non-null caption is always applied.
        /// </summary>
        private string _strText;

        private IContainer components;
        private DotNetBarManager dotNetBarManager1;
        private DockSite dsBottom;
        private DockSite dsLeft;
        private DockSite dsRight;
        private DockSite dsTop;
        private DockSite dtcFill;
        private DockSite dtcLeft;
        private DockSite dtcRight;
        private DockSite dtcTop;
        private Bar mBar;
        private PanelDockContainer mPanelDockContainer;
        private Panel pnlLegend;
        private DockContainerItem mPanelDockContainerItem;
        private Panel pnlContent;

        #endregion Private Fields

        #region Constructor

        public PanelHost()
        {

            this.InitializeComponent();
        }

        #endregion Constructor


        #region Property

        public bool AutoHideLegend
        {
            get { return mBar.AutoHide; }
            set { mBar.AutoHide = value; }
        }

        public string CaptionText
        {
            get { return _strText; }
            set
            {
                // The compare is case-sensitive, so changing "Sales" to "sales" still updates both
                // texts; an equal value, including null over null, returns without touching the
                // bar.
                if (String.Compare(value, _strText, false) == 0)
                    return;
                // The chained assignment keeps the bar caption and the dock item text identical to
                // the stored value.
                _strText = this.mBar.Text = this.mPanelDockContainerItem.Text = value;
            }
        }

        #endregion Property


        #region Event

        public event EventHandler BeforeAutoHideHidden
        {
            add { _EventHandler += value; }
            remove { _EventHandler -= value; }
        }

        private void OnBeforeAutoHideHidden()
        {
            if (null != _EventHandler)
                _EventHandler.Invoke(this, EventArgs.Empty);
        }


        #endregion Event

        

        /// <summary>
        /// Content serialization makes the designer write out the panel's child controls, so
        /// controls dropped on it persist in the containing form's code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel Content
        {
            get { return pnlContent; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel Legend
        {
            get { return pnlLegend; }
        }

        /// <summary>
        /// Adapts the bar's CancelEventHandler and leaves e.Cancel untouched, so subscribers
        /// receive EventArgs.Empty and cannot stop the hide.
        /// </summary>
        private void OnBeforeAutoHideHidden( object sender, CancelEventArgs e)
        {
            OnBeforeAutoHideHidden();
        }


        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.dsBottom = new DevComponents.DotNetBar.DockSite();
            this.mBar = new DevComponents.DotNetBar.Bar();
            this.mPanelDockContainer = new DevComponents.DotNetBar.PanelDockContainer();
            this.pnlLegend = new System.Windows.Forms.Panel();
            this.mPanelDockContainerItem = new DevComponents.DotNetBar.DockContainerItem();
            this.dsLeft = new DevComponents.DotNetBar.DockSite();
            this.dsRight = new DevComponents.DotNetBar.DockSite();
            this.dtcTop = new DevComponents.DotNetBar.DockSite();
            this.dtcLeft = new DevComponents.DotNetBar.DockSite();
            this.dtcRight = new DevComponents.DotNetBar.DockSite();
            this.dsTop = new DevComponents.DotNetBar.DockSite();
            this.dtcFill = new DevComponents.DotNetBar.DockSite();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.dsBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mBar)).BeginInit();
            this.mBar.SuspendLayout();
            this.mPanelDockContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this.dotNetBarManager1.BottomDockSite = this.dsBottom;
            this.dotNetBarManager1.EnableFullSizeDock = false;
            this.dotNetBarManager1.LeftDockSite = this.dsLeft;
            this.dotNetBarManager1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.dotNetBarManager1.ParentForm = null;
            this.dotNetBarManager1.ParentUserControl = this;
            this.dotNetBarManager1.RightDockSite = this.dsRight;
            this.dotNetBarManager1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.dotNetBarManager1.ToolbarBottomDockSite = this.dtcTop;
            this.dotNetBarManager1.ToolbarLeftDockSite = this.dtcLeft;
            this.dotNetBarManager1.ToolbarRightDockSite = this.dtcRight;
            this.dotNetBarManager1.ToolbarTopDockSite = this.dsTop;
            this.dotNetBarManager1.TopDockSite = this.dtcFill;
            // 
            // dsBottom
            // 
            this.dsBottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dsBottom.Controls.Add(this.mBar);
            this.dsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dsBottom.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.mBar, 1030, 188)}, DevComponents.DotNetBar.eOrientation.Vertical);
            this.dsBottom.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dsBottom.ForeColor = System.Drawing.Color.Black;
            this.dsBottom.Location = new System.Drawing.Point(0, 320);
            this.dsBottom.Name = "dockSite4";
            this.dsBottom.Size = new System.Drawing.Size(1030, 191);
            this.dsBottom.TabIndex = 3;
            this.dsBottom.TabStop = false;
            // 
            // mBar
            // 
            this.mBar.AccessibleDescription = "DotNetBar Bar (bar1)";
            this.mBar.AccessibleName = "DotNetBar Bar";
            this.mBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.mBar.AutoSyncBarCaption = true;
            this.mBar.CloseSingleTab = true;
            this.mBar.Controls.Add(this.mPanelDockContainer);
            this.mBar.DockedBorderStyle = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.mBar.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.mBar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Caption;
            this.mBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mPanelDockContainerItem});
            this.mBar.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.mBar.Location = new System.Drawing.Point(0, 3);
            this.mBar.Name = "bar1";
            this.mBar.Size = new System.Drawing.Size(1030, 188);
            this.mBar.Stretch = true;
            this.mBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.mBar.TabIndex = 0;
            this.mBar.TabStop = false;
            this.mBar.Text = "CaptionText";
            this.mBar.BeforeAutoHideHidden += new System.ComponentModel.CancelEventHandler(this.OnBeforeAutoHideHidden);
            // 
            // mPanelDockContainer
            // 
            this.mPanelDockContainer.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.mPanelDockContainer.Controls.Add(this.pnlLegend);
            this.mPanelDockContainer.Location = new System.Drawing.Point(6, 26);
            this.mPanelDockContainer.Name = "panelDockContainer1";
            this.mPanelDockContainer.Size = new System.Drawing.Size(1018, 156);
            this.mPanelDockContainer.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.mPanelDockContainer.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.mPanelDockContainer.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.mPanelDockContainer.Style.GradientAngle = 90;
            this.mPanelDockContainer.TabIndex = 0;
            // 
            // pnlLegend
            // 
            this.pnlLegend.BackColor = System.Drawing.Color.Transparent;
            this.pnlLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLegend.Location = new System.Drawing.Point(0, 0);
            this.pnlLegend.Name = "pnlLegend";
            this.pnlLegend.Size = new System.Drawing.Size(1018, 156);
            this.pnlLegend.TabIndex = 9;
            // 
            // mPanelDockContainerItem
            // 
            this.mPanelDockContainerItem.Control = this.mPanelDockContainer;
            this.mPanelDockContainerItem.Name = "dockContainerItem1";
            this.mPanelDockContainerItem.Text = "CaptionText";
            // 
            // dsLeft
            // 
            this.dsLeft.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dsLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.dsLeft.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dsLeft.Location = new System.Drawing.Point(0, 0);
            this.dsLeft.Name = "dockSite1";
            this.dsLeft.Size = new System.Drawing.Size(0, 320);
            this.dsLeft.TabIndex = 0;
            this.dsLeft.TabStop = false;
            // 
            // dsRight
            // 
            this.dsRight.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dsRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.dsRight.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dsRight.Location = new System.Drawing.Point(1030, 0);
            this.dsRight.Name = "dockSite2";
            this.dsRight.Size = new System.Drawing.Size(0, 320);
            this.dsRight.TabIndex = 1;
            this.dsRight.TabStop = false;
            // 
            // dtcTop
            // 
            this.dtcTop.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dtcTop.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dtcTop.Location = new System.Drawing.Point(0, 511);
            this.dtcTop.Name = "dockSite8";
            this.dtcTop.Size = new System.Drawing.Size(1030, 0);
            this.dtcTop.TabIndex = 7;
            this.dtcTop.TabStop = false;
            // 
            // dtcLeft
            // 
            this.dtcLeft.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dtcLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.dtcLeft.Location = new System.Drawing.Point(0, 0);
            this.dtcLeft.Name = "dockSite5";
            this.dtcLeft.Size = new System.Drawing.Size(0, 511);
            this.dtcLeft.TabIndex = 4;
            this.dtcLeft.TabStop = false;
            // 
            // dtcRight
            // 
            this.dtcRight.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dtcRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.dtcRight.Location = new System.Drawing.Point(1030, 0);
            this.dtcRight.Name = "dockSite6";
            this.dtcRight.Size = new System.Drawing.Size(0, 511);
            this.dtcRight.TabIndex = 5;
            this.dtcRight.TabStop = false;
            // 
            // dsTop
            // 
            this.dsTop.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dsTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.dsTop.Location = new System.Drawing.Point(0, 0);
            this.dsTop.Name = "dockSite7";
            this.dsTop.Size = new System.Drawing.Size(1030, 0);
            this.dsTop.TabIndex = 6;
            this.dsTop.TabStop = false;
            // 
            // dtcFill
            // 
            this.dtcFill.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dtcFill.Dock = System.Windows.Forms.DockStyle.Top;
            this.dtcFill.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dtcFill.Location = new System.Drawing.Point(0, 0);
            this.dtcFill.Name = "dockSite3";
            this.dtcFill.Size = new System.Drawing.Size(1030, 0);
            this.dtcFill.TabIndex = 2;
            this.dtcFill.TabStop = false;
            // 
            // pnlContent
            // 
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(1030, 320);
            this.pnlContent.TabIndex = 8;
            // 
            // PanelHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.dsRight);
            this.Controls.Add(this.dsLeft);
            this.Controls.Add(this.dtcFill);
            this.Controls.Add(this.dsBottom);
            this.Controls.Add(this.dtcLeft);
            this.Controls.Add(this.dtcRight);
            this.Controls.Add(this.dsTop);
            this.Controls.Add(this.dtcTop);
            this.Name = "PanelHost";
            this.Size = new System.Drawing.Size(1030, 511);
            this.dsBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mBar)).EndInit();
            this.mBar.ResumeLayout(false);
            this.mPanelDockContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #endregion Designer


        #endregion
    }
}
