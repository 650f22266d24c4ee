namespace CalnoRix.Controls
{
    partial class sxNetBrowser
    {
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.Controls.ListViewEx lstOptions;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel1;
        private DevComponents.DotNetBar.Controls.ListViewEx lstItems;
        private System.Windows.Forms.ImageList imgListItems;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sxNetBrowser));
            this.lstOptions = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.expandablePanel1 = new DevComponents.DotNetBar.ExpandablePanel();
            this.lstItems = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.imgListItems = new System.Windows.Forms.ImageList(this.components);
            this.expandablePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstOptions
            // 
            this.lstOptions.Border.Class = "ListViewBorder";
            this.lstOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstOptions.Location = new System.Drawing.Point(0, 26);
            this.lstOptions.Name = "lstOptions";
            this.lstOptions.ShowItemToolTips = true;
            this.lstOptions.Size = new System.Drawing.Size(30, 325);
            this.lstOptions.TabIndex = 1;
            this.lstOptions.TileSize = new System.Drawing.Size(120, 25);
            this.lstOptions.UseCompatibleStateImageBehavior = false;
            this.lstOptions.View = System.Windows.Forms.View.Tile;
            this.lstOptions.Resize += new System.EventHandler(this.lstOptions_Resize);
            this.lstOptions.SelectedIndexChanged += new System.EventHandler(this.lstOptions_SelectedIndexChanged);
            this.lstOptions.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstOptions_ItemSelectionChanged);
            // 
            // expandablePanel1
            // 
            this.expandablePanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.expandablePanel1.CollapseDirection = DevComponents.DotNetBar.eCollapseDirection.LeftToRight;
            this.expandablePanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.expandablePanel1.Controls.Add(this.lstOptions);
            this.expandablePanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.expandablePanel1.Expanded = false;
            this.expandablePanel1.ExpandedBounds = new System.Drawing.Rectangle(0, 0, 148, 351);
            this.expandablePanel1.Location = new System.Drawing.Point(0, 0);
            this.expandablePanel1.Name = "expandablePanel1";
            this.expandablePanel1.Size = new System.Drawing.Size(30, 351);
            this.expandablePanel1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.expandablePanel1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.expandablePanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.expandablePanel1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.expandablePanel1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.expandablePanel1.Style.GradientAngle = 90;
            this.expandablePanel1.TabIndex = 2;
            this.expandablePanel1.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel1.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.expandablePanel1.TitleStyle.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.expandablePanel1.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.expandablePanel1.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.expandablePanel1.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.expandablePanel1.TitleStyle.GradientAngle = 90;
            this.expandablePanel1.TitleText = "Filter";
            // 
            // lstItems
            // 
            this.lstItems.Border.Class = "ListViewBorder";
            this.lstItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstItems.LargeImageList = this.imgListItems;
            this.lstItems.Location = new System.Drawing.Point(30, 0);
            this.lstItems.Name = "lstItems";
            this.lstItems.ShowItemToolTips = true;
            this.lstItems.Size = new System.Drawing.Size(508, 351);
            this.lstItems.SmallImageList = this.imgListItems;
            this.lstItems.TabIndex = 3;
            this.lstItems.UseCompatibleStateImageBehavior = false;
            this.lstItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstItems_MouseDoubleClick);
            this.lstItems.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstItems_ItemSelectionChanged);
            this.lstItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstItems_KeyDown);
            // 
            // imgListItems
            // 
            this.imgListItems.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListItems.ImageStream")));
            this.imgListItems.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListItems.Images.SetKeyName(0, "SHELL32_19.ico");
            this.imgListItems.Images.SetKeyName(1, "Explorer_100.ico");
            // 
            // sxNetBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.expandablePanel1);
            this.Name = "sxNetBrowser";
            this.Size = new System.Drawing.Size(538, 351);
            this.expandablePanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
