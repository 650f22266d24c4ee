namespace paConsole.UI
{
    partial class ucEventsView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.ucEvents1 = new paConsole.UI.ucEvents();
            this.tmrRefreshEvents = new System.Windows.Forms.Timer(this.components);
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockContainerItem1
            // 
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "dockContainerItem1";
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.lblHeader);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(854, 24);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 25;
            this.panelEx1.Text = "panelEx1";
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.SingleLineColor = System.Drawing.SystemColors.Control;
            this.lblHeader.Size = new System.Drawing.Size(854, 24);
            this.lblHeader.TabIndex = 9;
            // 
            // ucEvents1
            // 
            this.ucEvents1.AllowGrouping = false;
            this.ucEvents1.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.ucEvents1.CurrentDescriptor = null;
            this.ucEvents1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucEvents1.EntityType = CalnoRix.ZalriVio.eEntityType.None;
            this.ucEvents1.EventSearchCollection = null;
            this.ucEvents1.GridTitle = null;
            this.ucEvents1.Location = new System.Drawing.Point(0, 24);
            this.ucEvents1.Name = "ucEvents1";
            this.ucEvents1.NoComputersMessageVisible = false;
            this.ucEvents1.Padding = new System.Windows.Forms.Padding(1);
            this.ucEvents1.RecordRowHeight = 40;
            this.ucEvents1.sHiddenFilter = "";
            this.ucEvents1.Size = new System.Drawing.Size(854, 522);
            this.ucEvents1.TabIndex = 1;
            // 
            // tmrRefreshEvents
            // 
            this.tmrRefreshEvents.Interval = 1000;
            this.tmrRefreshEvents.Tick += new System.EventHandler(this.tmrRefreshEvents_Tick);
            // 
            // ucEventsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucEvents1);
            this.Controls.Add(this.panelEx1);
            this.Name = "ucEventsView";
            this.Size = new System.Drawing.Size(854, 546);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ucEvents ucEvents1;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private System.Windows.Forms.Timer tmrRefreshEvents;
    }
}
