namespace paConsole.UI.ToasPopMessage
{
    partial class frmToastMessage
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmToastMessage));
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelExpanded = new System.Windows.Forms.Panel();
            this.lblReadMore = new DevComponents.DotNetBar.LabelX();
            this.panelInfo = new DevComponents.DotNetBar.PanelEx();
            this.txtMoreInfo = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnAgree = new DevComponents.DotNetBar.ButtonX();
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkSupportLabel = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.panelExpanded.SuspendLayout();
            this.panelInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(434, 8);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnExit.TabIndex = 51;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.linkSupportLabel);
            this.panel1.Controls.Add(this.panelExpanded);
            this.panel1.Controls.Add(this.btnAgree);
            this.panel1.Controls.Add(this.lblText);
            this.panel1.Controls.Add(this.lblHeader);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(477, 335);
            this.panel1.TabIndex = 52;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.ToastMessage_Paint);
            // 
            // panelExpanded
            // 
            this.panelExpanded.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelExpanded.Controls.Add(this.lblReadMore);
            this.panelExpanded.Controls.Add(this.panelInfo);
            this.panelExpanded.Location = new System.Drawing.Point(21, 177);
            this.panelExpanded.Name = "panelExpanded";
            this.panelExpanded.Size = new System.Drawing.Size(436, 104);
            this.panelExpanded.TabIndex = 86;
            this.panelExpanded.Visible = false;
            // 
            // lblReadMore
            // 
            this.lblReadMore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReadMore.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblReadMore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblReadMore.Font = new System.Drawing.Font("Corbel", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReadMore.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(159)))), ((int)(((byte)(180)))));
            this.lblReadMore.Location = new System.Drawing.Point(184, 8);
            this.lblReadMore.Name = "lblReadMore";
            this.lblReadMore.Size = new System.Drawing.Size(75, 23);
            this.lblReadMore.TabIndex = 58;
            this.lblReadMore.Text = "Read more";
            this.lblReadMore.Visible = false;
            this.lblReadMore.Click += new System.EventHandler(this.lblReadMore_Click);
            // 
            // panelInfo
            // 
            this.panelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelInfo.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelInfo.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelInfo.Controls.Add(this.txtMoreInfo);
            this.panelInfo.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelInfo.Location = new System.Drawing.Point(5, 37);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(428, 64);
            this.panelInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelInfo.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelInfo.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelInfo.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelInfo.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(193)))), ((int)(((byte)(202)))));
            this.panelInfo.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this.panelInfo.Style.BorderWidth = 2;
            this.panelInfo.Style.CornerDiameter = 4;
            this.panelInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panelInfo.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelInfo.Style.GradientAngle = 90;
            this.panelInfo.TabIndex = 85;
            this.panelInfo.Text = "panelEx1";
            // 
            // txtMoreInfo
            // 
            this.txtMoreInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMoreInfo.BackColor = System.Drawing.Color.White;
            this.txtMoreInfo.Border.BackColor = System.Drawing.Color.White;
            this.txtMoreInfo.Border.BackColor2 = System.Drawing.Color.White;
            this.txtMoreInfo.Border.BorderColor = System.Drawing.Color.White;
            this.txtMoreInfo.Border.BorderColor2 = System.Drawing.Color.White;
            this.txtMoreInfo.Border.Class = "TextBoxBorder";
            this.txtMoreInfo.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMoreInfo.DisabledBackColor = System.Drawing.Color.White;
            this.txtMoreInfo.Font = new System.Drawing.Font("Corbel", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMoreInfo.ForeColor = System.Drawing.Color.Black;
            this.txtMoreInfo.Location = new System.Drawing.Point(7, 7);
            this.txtMoreInfo.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtMoreInfo.Multiline = true;
            this.txtMoreInfo.Name = "txtMoreInfo";
            this.txtMoreInfo.ReadOnly = true;
            this.txtMoreInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMoreInfo.Size = new System.Drawing.Size(411, 47);
            this.txtMoreInfo.TabIndex = 0;
            this.txtMoreInfo.WatermarkColor = System.Drawing.Color.White;
            // 
            // btnAgree
            // 
            this.btnAgree.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAgree.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAgree.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAgree.FocusCuesEnabled = false;
            this.btnAgree.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnAgree.Image = Properties.Resources.OK_REG;
            this.btnAgree.Location = new System.Drawing.Point(189, 287);
            this.btnAgree.Name = "btnAgree";
            this.btnAgree.PressedImage = Properties.Resources.OK_Pressed;
            this.btnAgree.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnAgree.Size = new System.Drawing.Size(112, 36);
            this.btnAgree.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnAgree.TabIndex = 56;
            this.btnAgree.Click += new System.EventHandler(this.btnAgree_Click);
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.AutoSize = true;
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblText.Location = new System.Drawing.Point(21, 93);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(92, 81);
            this.lblText.TabIndex = 54;
            this.lblText.Text = "Message Text\r\nAAAAAAA\r\nBBBBBB\r\nCCCCC";
            this.lblText.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblText.WordWrap = true;
            this.lblText.SizeChanged += new System.EventHandler(this.lblText_SizeChanged);
            // 
            // lblHeader
            // 
            this.lblHeader.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblHeader.AutoSize = true;
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Font = new System.Drawing.Font("Corbel", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(72)))), ((int)(((byte)(91)))));
            this.lblHeader.Location = new System.Drawing.Point(174, 56);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(124, 34);
            this.lblHeader.TabIndex = 53;
            this.lblHeader.Text = "Header Text";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBox1.Location = new System.Drawing.Point(215, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(38, 38);
            this.pictureBox1.TabIndex = 52;
            this.pictureBox1.TabStop = false;
            // 
            // linkSupportLabel
            // 
            this.linkSupportLabel.AutoSize = true;
            this.linkSupportLabel.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkSupportLabel.Location = new System.Drawing.Point(21, 117);
            this.linkSupportLabel.Margin = new System.Windows.Forms.Padding(0);
            this.linkSupportLabel.Name = "linkSupportLabel";
            this.linkSupportLabel.Size = new System.Drawing.Size(215, 19);
            this.linkSupportLabel.TabIndex = 87;
            this.linkSupportLabel.TabStop = true;
            this.linkSupportLabel.Text = "should replace the text in cases";
            this.linkSupportLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkSupportLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupportLabel_LinkClicked);
            // 
            // frmToastMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(477, 335);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmToastMessage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Toast Message";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelExpanded.ResumeLayout(false);
            this.panelInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.ButtonX btnExit;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.LabelX lblText;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.ButtonX btnAgree;
        private DevComponents.DotNetBar.LabelX lblReadMore;
        private DevComponents.DotNetBar.PanelEx panelInfo;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMoreInfo;
        private System.Windows.Forms.Panel panelExpanded;
        private System.Windows.Forms.LinkLabel linkSupportLabel;
    }
}
