using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio;
using CalnoRix.General;

namespace paConsole.UI.BreadCramps
{
    public partial class ucBreadCrumb
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        public event EventHandler<BreadCrampClickEventArgs> BreadCrampClick;

        public string sHistoryRecord
        {
            get;
            set;
        }
        public eEntityType eEntityType
        {
            get;
            set;
        }
        public int iTextLength
        {
            get;
            set;
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private ImageList imageList1;
        private DevComponents.DotNetBar.ButtonX btnBreadCrumb;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        public ViewCommand cmd;
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucBreadCrumb));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnBreadCrumb = new DevComponents.DotNetBar.ButtonX();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Computer16.png");
            this.imageList1.Images.SetKeyName(1, "sessions_16.png");
            this.imageList1.Images.SetKeyName(2, "Process.png");
            this.imageList1.Images.SetKeyName(3, "user.png");
            this.imageList1.Images.SetKeyName(4, "Executables_16.png");
            this.imageList1.Images.SetKeyName(5, "folder_yellow_16.png");
            // 
            // btnBreadCrumb
            // 
            this.btnBreadCrumb.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBreadCrumb.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBreadCrumb.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnBreadCrumb.Image = global::paConsole.UI.Properties.Resources.ADComputer_16;
            this.btnBreadCrumb.ImageTextSpacing = 2;
            this.btnBreadCrumb.Location = new System.Drawing.Point(0, 0);
            this.btnBreadCrumb.Margin = new System.Windows.Forms.Padding(0);
            this.btnBreadCrumb.Name = "btnBreadCrumb";
            this.btnBreadCrumb.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.btnBreadCrumb.PopupOpen += new System.EventHandler(this.btnBreadCrumb_PopupOpen);
            this.btnBreadCrumb.PopupSide = DevComponents.DotNetBar.ePopupSide.Right;
            this.btnBreadCrumb.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor();
            this.btnBreadCrumb.Size = new System.Drawing.Size(114, 24);
            this.btnBreadCrumb.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBreadCrumb.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1});
            this.btnBreadCrumb.SubItemsExpandWidth = 15;
            this.btnBreadCrumb.TabIndex = 3;
            this.btnBreadCrumb.Text = " Bread Crumb";
            this.btnBreadCrumb.Click += new System.EventHandler(this.lblBreadCrumb_Click);
            // 
            // buttonItem1
            // 
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "New Item";
            this.buttonItem1.Visible = false;
            // 
            // ucBreadCrumb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.btnBreadCrumb);
            this.Name = "ucBreadCrumb";
            this.Size = new System.Drawing.Size(120, 24);
            this.ResumeLayout(false);

        }
        #endregion

      
    }
}
