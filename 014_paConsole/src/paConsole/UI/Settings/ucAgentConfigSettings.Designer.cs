namespace paConsole.UI.Settings
{
    partial class ucAgentConfigSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblProcessEnumeration = new DevComponents.DotNetBar.LabelX();
            this.lblSessionEnum = new DevComponents.DotNetBar.LabelX();
            this.lblPerfCollect = new DevComponents.DotNetBar.LabelX();
            this.lblDelta = new DevComponents.DotNetBar.LabelX();
            this.lblPerfSend = new DevComponents.DotNetBar.LabelX();
            this.lblProfile = new DevComponents.DotNetBar.LabelX();
            this.numProc = new DevComponents.Editors.IntegerInput();
            this.numSession = new DevComponents.Editors.IntegerInput();
            this.numPerfCollect = new DevComponents.Editors.IntegerInput();
            this.numDelta = new DevComponents.Editors.IntegerInput();
            this.numPerfSend = new DevComponents.Editors.IntegerInput();
            this.numProfile = new DevComponents.Editors.IntegerInput();
            this.lblPost = new DevComponents.DotNetBar.LabelX();
            this.btnPost = new DevComponents.DotNetBar.ButtonX();
            this.ucCountersCriticalValues1 = new ucCountersCriticalValues();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.pnlAgent = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.pnlLocal = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.pnlBucket = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.ckbGridBinded = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.numBucketTimout = new DevComponents.Editors.IntegerInput();
            this.numBucketSize = new DevComponents.Editors.IntegerInput();
            this.lblBucketTimeout = new DevComponents.DotNetBar.LabelX();
            this.lblBucketSize = new DevComponents.DotNetBar.LabelX();
            this.lblAggregationInterval = new DevComponents.DotNetBar.LabelX();
            this.lblAutoConnect = new DevComponents.DotNetBar.LabelX();
            this.numAutoConnect = new DevComponents.Editors.IntegerInput();
            this.numAggregationInterval = new DevComponents.Editors.IntegerInput();
            ((System.ComponentModel.ISupportInitialize)(this.numProc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSession)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPerfCollect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPerfSend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numProfile)).BeginInit();
            this.groupPanel1.SuspendLayout();
            this.pnlAgent.SuspendLayout();
            this.pnlLocal.SuspendLayout();
            this.pnlBucket.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBucketTimout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBucketSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoConnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAggregationInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProcessEnumeration
            // 
            this.lblProcessEnumeration.BackColor = System.Drawing.Color.Transparent;
            this.lblProcessEnumeration.BackgroundStyle.Class = "";
            this.lblProcessEnumeration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProcessEnumeration.Location = new System.Drawing.Point(22, 16);
            this.lblProcessEnumeration.Name = "lblProcessEnumeration";
            this.lblProcessEnumeration.Size = new System.Drawing.Size(262, 22);
            this.lblProcessEnumeration.TabIndex = 0;
            this.lblProcessEnumeration.Text = "Process Enumeration Interval:";
            // 
            // lblSessionEnum
            // 
            this.lblSessionEnum.BackColor = System.Drawing.Color.Transparent;
            this.lblSessionEnum.BackgroundStyle.Class = "";
            this.lblSessionEnum.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSessionEnum.Location = new System.Drawing.Point(22, 44);
            this.lblSessionEnum.Name = "lblSessionEnum";
            this.lblSessionEnum.Size = new System.Drawing.Size(262, 22);
            this.lblSessionEnum.TabIndex = 1;
            this.lblSessionEnum.Text = "Session Enumeration Interval:";
            // 
            // lblPerfCollect
            // 
            this.lblPerfCollect.BackColor = System.Drawing.Color.Transparent;
            this.lblPerfCollect.BackgroundStyle.Class = "";
            this.lblPerfCollect.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPerfCollect.Location = new System.Drawing.Point(22, 72);
            this.lblPerfCollect.Name = "lblPerfCollect";
            this.lblPerfCollect.Size = new System.Drawing.Size(262, 22);
            this.lblPerfCollect.TabIndex = 2;
            this.lblPerfCollect.Text = "Performance Data Collection Interval:";
            // 
            // lblDelta
            // 
            this.lblDelta.BackColor = System.Drawing.Color.Transparent;
            this.lblDelta.BackgroundStyle.Class = "";
            this.lblDelta.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDelta.Location = new System.Drawing.Point(22, 100);
            this.lblDelta.Name = "lblDelta";
            this.lblDelta.Size = new System.Drawing.Size(262, 22);
            this.lblDelta.TabIndex = 3;
            this.lblDelta.Text = "Delta Transmition Interval:";
            // 
            // lblPerfSend
            // 
            this.lblPerfSend.BackColor = System.Drawing.Color.Transparent;
            this.lblPerfSend.BackgroundStyle.Class = "";
            this.lblPerfSend.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPerfSend.Location = new System.Drawing.Point(22, 128);
            this.lblPerfSend.Name = "lblPerfSend";
            this.lblPerfSend.Size = new System.Drawing.Size(262, 22);
            this.lblPerfSend.TabIndex = 4;
            this.lblPerfSend.Text = "Performance Data Transmition Interval:";
            // 
            // lblProfile
            // 
            this.lblProfile.BackColor = System.Drawing.Color.Transparent;
            this.lblProfile.BackgroundStyle.Class = "";
            this.lblProfile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProfile.Location = new System.Drawing.Point(22, 156);
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Size = new System.Drawing.Size(262, 22);
            this.lblProfile.TabIndex = 5;
            this.lblProfile.Text = "Profile Size Calculation Interval:";
            // 
            // numProc
            // 
            this.numProc.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numProc.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numProc.Location = new System.Drawing.Point(305, 18);
            this.numProc.MinValue = 0;
            this.numProc.Name = "numProc";
            this.numProc.ShowUpDown = true;
            this.numProc.Size = new System.Drawing.Size(62, 20);
            this.numProc.TabIndex = 6;
            this.numProc.Tag = "The interval in seconds the server agent enumerate processes and updates its knowledge base";
            this.numProc.ValueChanged += new System.EventHandler(this.numProc_ValueChanged);
            // 
            // numSession
            // 
            this.numSession.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numSession.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numSession.Location = new System.Drawing.Point(305, 46);
            this.numSession.MinValue = 0;
            this.numSession.Name = "numSession";
            this.numSession.ShowUpDown = true;
            this.numSession.Size = new System.Drawing.Size(62, 20);
            this.numSession.TabIndex = 7;
            this.numSession.Tag = "The interval in seconds the server agent enumerate sessions and updates its knowledge base";
            this.numSession.ValueChanged += new System.EventHandler(this.numSession_ValueChanged);
            // 
            // numPerfCollect
            // 
            this.numPerfCollect.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPerfCollect.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numPerfCollect.Location = new System.Drawing.Point(305, 72);
            this.numPerfCollect.MinValue = 0;
            this.numPerfCollect.Name = "numPerfCollect";
            this.numPerfCollect.ShowUpDown = true;
            this.numPerfCollect.Size = new System.Drawing.Size(62, 20);
            this.numPerfCollect.TabIndex = 8;
            this.numPerfCollect.Tag = "The interval in seconds the server agent collects and aggregates performance data and updates its knowledge base";
            this.numPerfCollect.ValueChanged += new System.EventHandler(this.numPerfCollect_ValueChanged);
            // 
            // numDelta
            // 
            this.numDelta.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numDelta.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numDelta.Location = new System.Drawing.Point(305, 100);
            this.numDelta.MinValue = 0;
            this.numDelta.Name = "numDelta";
            this.numDelta.ShowUpDown = true;
            this.numDelta.Size = new System.Drawing.Size(62, 20);
            this.numDelta.TabIndex = 9;
            this.numDelta.Tag = "The interval in seconds the server agent transmites the changes in its knowledge base, such as creation or termination of processes or sessions.";
            this.numDelta.ValueChanged += new System.EventHandler(this.numDelta_ValueChanged);
            // 
            // numPerfSend
            // 
            this.numPerfSend.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPerfSend.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numPerfSend.Location = new System.Drawing.Point(305, 128);
            this.numPerfSend.MinValue = 0;
            this.numPerfSend.Name = "numPerfSend";
            this.numPerfSend.ShowUpDown = true;
            this.numPerfSend.Size = new System.Drawing.Size(62, 20);
            this.numPerfSend.TabIndex = 10;
            this.numPerfSend.Tag = "The interval in seconds the server agent transmites the changes in its knowledge base, such as creation or termination of processes or sessions.";
            this.numPerfSend.ValueChanged += new System.EventHandler(this.numPerfSend_ValueChanged);
            // 
            // numProfile
            // 
            this.numProfile.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numProfile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numProfile.Location = new System.Drawing.Point(305, 156);
            this.numProfile.MinValue = 0;
            this.numProfile.Name = "numProfile";
            this.numProfile.ShowUpDown = true;
            this.numProfile.Size = new System.Drawing.Size(62, 20);
            this.numProfile.TabIndex = 11;
            this.numProfile.Tag = "The interval in minuets the server agent calculates the size of the loggen in users profiles.";
            this.numProfile.ValueChanged += new System.EventHandler(this.numProfile_ValueChanged);
            // 
            // lblPost
            // 
            this.lblPost.BackColor = System.Drawing.Color.Transparent;
            this.lblPost.BackgroundStyle.Class = "";
            this.lblPost.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPost.Location = new System.Drawing.Point(22, 427);
            this.lblPost.Name = "lblPost";
            this.lblPost.Size = new System.Drawing.Size(113, 19);
            this.lblPost.TabIndex = 12;
            this.lblPost.Text = "Apply Changes";
            // 
            // btnPost
            // 
            this.btnPost.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPost.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnPost.Location = new System.Drawing.Point(141, 427);
            this.btnPost.Name = "btnPost";
            this.btnPost.Size = new System.Drawing.Size(62, 22);
            this.btnPost.TabIndex = 13;
            this.btnPost.Text = "Post";
            this.btnPost.Click += new System.EventHandler(this.btnPost_Click);
            // 
            // ucCountersCriticalValues1
            // 
            this.ucCountersCriticalValues1.Location = new System.Drawing.Point(22, 201);
            this.ucCountersCriticalValues1.Name = "ucCountersCriticalValues1";
            this.ucCountersCriticalValues1.Size = new System.Drawing.Size(568, 210);
            this.ucCountersCriticalValues1.TabIndex = 14;
            // 
            // groupPanel1
            // 
            this.groupPanel1.AutoScroll = true;
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.pnlAgent);
            this.groupPanel1.Controls.Add(this.pnlLocal);
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel1.DrawTitleBox = false;
            this.groupPanel1.Location = new System.Drawing.Point(0, 0);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(796, 677);
            this.groupPanel1.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.Class = "";
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.Style.TextTrimming = DevComponents.DotNetBar.eStyleTextTrimming.EllipsisWord;
            this.groupPanel1.StyleMouseDown.Class = "";
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.Class = "";
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 2;
            // 
            // pnlAgent
            // 
            this.pnlAgent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAgent.BackColor = System.Drawing.Color.Transparent;
            this.pnlAgent.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlAgent.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlAgent.Controls.Add(this.lblProcessEnumeration);
            this.pnlAgent.Controls.Add(this.numDelta);
            this.pnlAgent.Controls.Add(this.lblPost);
            this.pnlAgent.Controls.Add(this.btnPost);
            this.pnlAgent.Controls.Add(this.numPerfSend);
            this.pnlAgent.Controls.Add(this.numProfile);
            this.pnlAgent.Controls.Add(this.ucCountersCriticalValues1);
            this.pnlAgent.Controls.Add(this.lblProfile);
            this.pnlAgent.Controls.Add(this.lblSessionEnum);
            this.pnlAgent.Controls.Add(this.numPerfCollect);
            this.pnlAgent.Controls.Add(this.lblPerfSend);
            this.pnlAgent.Controls.Add(this.lblPerfCollect);
            this.pnlAgent.Controls.Add(this.numSession);
            this.pnlAgent.Controls.Add(this.numProc);
            this.pnlAgent.Controls.Add(this.lblDelta);
            this.pnlAgent.DrawTitleBox = false;
            this.pnlAgent.Location = new System.Drawing.Point(14, 166);
            this.pnlAgent.Name = "pnlAgent";
            this.pnlAgent.Size = new System.Drawing.Size(763, 470);
            this.pnlAgent.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlAgent.Style.BackColorGradientAngle = 90;
            this.pnlAgent.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlAgent.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlAgent.Style.BorderBottomWidth = 1;
            this.pnlAgent.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlAgent.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlAgent.Style.BorderLeftWidth = 1;
            this.pnlAgent.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlAgent.Style.BorderRightWidth = 1;
            this.pnlAgent.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlAgent.Style.BorderTopWidth = 1;
            this.pnlAgent.Style.Class = "";
            this.pnlAgent.Style.CornerDiameter = 4;
            this.pnlAgent.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlAgent.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlAgent.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlAgent.StyleMouseDown.Class = "";
            this.pnlAgent.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlAgent.StyleMouseOver.Class = "";
            this.pnlAgent.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlAgent.TabIndex = 16;
            this.pnlAgent.Text = "Server Side";
            // 
            // pnlLocal
            // 
            this.pnlLocal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLocal.BackColor = System.Drawing.Color.Transparent;
            this.pnlLocal.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlLocal.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlLocal.Controls.Add(this.pnlBucket);
            this.pnlLocal.Controls.Add(this.lblAggregationInterval);
            this.pnlLocal.Controls.Add(this.lblAutoConnect);
            this.pnlLocal.Controls.Add(this.numAutoConnect);
            this.pnlLocal.Controls.Add(this.numAggregationInterval);
            this.pnlLocal.DrawTitleBox = false;
            this.pnlLocal.Location = new System.Drawing.Point(14, 3);
            this.pnlLocal.Name = "pnlLocal";
            this.pnlLocal.Size = new System.Drawing.Size(763, 157);
            this.pnlLocal.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlLocal.Style.BackColorGradientAngle = 90;
            this.pnlLocal.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlLocal.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlLocal.Style.BorderBottomWidth = 1;
            this.pnlLocal.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlLocal.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlLocal.Style.BorderLeftWidth = 1;
            this.pnlLocal.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlLocal.Style.BorderRightWidth = 1;
            this.pnlLocal.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlLocal.Style.BorderTopWidth = 1;
            this.pnlLocal.Style.Class = "";
            this.pnlLocal.Style.CornerDiameter = 4;
            this.pnlLocal.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlLocal.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlLocal.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlLocal.StyleMouseDown.Class = "";
            this.pnlLocal.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlLocal.StyleMouseOver.Class = "";
            this.pnlLocal.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlLocal.TabIndex = 15;
            this.pnlLocal.Text = "Client Side";
            // 
            // pnlBucket
            // 
            this.pnlBucket.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBucket.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlBucket.Controls.Add(this.ckbGridBinded);
            this.pnlBucket.Controls.Add(this.numBucketTimout);
            this.pnlBucket.Controls.Add(this.numBucketSize);
            this.pnlBucket.Controls.Add(this.lblBucketTimeout);
            this.pnlBucket.Controls.Add(this.lblBucketSize);
            this.pnlBucket.Location = new System.Drawing.Point(415, 3);
            this.pnlBucket.Name = "pnlBucket";
            this.pnlBucket.Size = new System.Drawing.Size(326, 117);
            this.pnlBucket.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBucket.Style.BackColorGradientAngle = 90;
            this.pnlBucket.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBucket.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlBucket.Style.BorderBottomWidth = 1;
            this.pnlBucket.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBucket.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlBucket.Style.BorderLeftWidth = 1;
            this.pnlBucket.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlBucket.Style.BorderRightWidth = 1;
            this.pnlBucket.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlBucket.Style.BorderTopWidth = 1;
            this.pnlBucket.Style.Class = "";
            this.pnlBucket.Style.CornerDiameter = 4;
            this.pnlBucket.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlBucket.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlBucket.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBucket.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlBucket.StyleMouseDown.Class = "";
            this.pnlBucket.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlBucket.StyleMouseOver.Class = "";
            this.pnlBucket.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlBucket.TabIndex = 12;
            this.pnlBucket.Text = "DB Adapter";
            // 
            // ckbGridBinded
            // 
            this.ckbGridBinded.BackgroundStyle.Class = "";
            this.ckbGridBinded.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbGridBinded.Checked = true;
            this.ckbGridBinded.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbGridBinded.CheckValue = "Y";
            this.ckbGridBinded.Location = new System.Drawing.Point(16, 63);
            this.ckbGridBinded.Name = "ckbGridBinded";
            this.ckbGridBinded.Size = new System.Drawing.Size(284, 26);
            this.ckbGridBinded.TabIndex = 4;
            this.ckbGridBinded.Text = "Grid Binded";
            this.ckbGridBinded.CheckedChanged += new System.EventHandler(this.ckbGridBinded_CheckedChanged);
            // 
            // numBucketTimout
            // 
            this.numBucketTimout.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numBucketTimout.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numBucketTimout.Location = new System.Drawing.Point(214, 33);
            this.numBucketTimout.MinValue = 1000;
            this.numBucketTimout.Name = "numBucketTimout";
            this.numBucketTimout.ShowUpDown = true;
            this.numBucketTimout.Size = new System.Drawing.Size(80, 20);
            this.numBucketTimout.TabIndex = 3;
            this.numBucketTimout.Value = 1000;
            this.numBucketTimout.ValueChanged += new System.EventHandler(this.numBucketTimout_ValueChanged);
            // 
            // numBucketSize
            // 
            this.numBucketSize.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numBucketSize.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numBucketSize.Location = new System.Drawing.Point(214, 6);
            this.numBucketSize.MinValue = 100;
            this.numBucketSize.Name = "numBucketSize";
            this.numBucketSize.ShowUpDown = true;
            this.numBucketSize.Size = new System.Drawing.Size(80, 20);
            this.numBucketSize.TabIndex = 2;
            this.numBucketSize.Value = 100;
            this.numBucketSize.ValueChanged += new System.EventHandler(this.numBucketSize_ValueChanged);
            // 
            // lblBucketTimeout
            // 
            this.lblBucketTimeout.BackgroundStyle.Class = "";
            this.lblBucketTimeout.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBucketTimeout.Location = new System.Drawing.Point(20, 33);
            this.lblBucketTimeout.Name = "lblBucketTimeout";
            this.lblBucketTimeout.Size = new System.Drawing.Size(152, 23);
            this.lblBucketTimeout.TabIndex = 1;
            this.lblBucketTimeout.Text = "Bucket Timout:";
            // 
            // lblBucketSize
            // 
            this.lblBucketSize.BackgroundStyle.Class = "";
            this.lblBucketSize.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBucketSize.Location = new System.Drawing.Point(20, 4);
            this.lblBucketSize.Name = "lblBucketSize";
            this.lblBucketSize.Size = new System.Drawing.Size(152, 23);
            this.lblBucketSize.TabIndex = 0;
            this.lblBucketSize.Text = "Bucket Size:";
            // 
            // lblAggregationInterval
            // 
            this.lblAggregationInterval.BackColor = System.Drawing.Color.Transparent;
            this.lblAggregationInterval.BackgroundStyle.Class = "";
            this.lblAggregationInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAggregationInterval.Location = new System.Drawing.Point(22, 19);
            this.lblAggregationInterval.Name = "lblAggregationInterval";
            this.lblAggregationInterval.Size = new System.Drawing.Size(262, 22);
            this.lblAggregationInterval.TabIndex = 8;
            this.lblAggregationInterval.Text = "Global records update interval:";
            // 
            // lblAutoConnect
            // 
            this.lblAutoConnect.BackColor = System.Drawing.Color.Transparent;
            this.lblAutoConnect.BackgroundStyle.Class = "";
            this.lblAutoConnect.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAutoConnect.Location = new System.Drawing.Point(22, 47);
            this.lblAutoConnect.Name = "lblAutoConnect";
            this.lblAutoConnect.Size = new System.Drawing.Size(262, 22);
            this.lblAutoConnect.TabIndex = 9;
            this.lblAutoConnect.Text = "Auto connect interval:";
            // 
            // numAutoConnect
            // 
            this.numAutoConnect.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numAutoConnect.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numAutoConnect.Location = new System.Drawing.Point(305, 49);
            this.numAutoConnect.MinValue = 0;
            this.numAutoConnect.Name = "numAutoConnect";
            this.numAutoConnect.ShowUpDown = true;
            this.numAutoConnect.Size = new System.Drawing.Size(62, 20);
            this.numAutoConnect.TabIndex = 11;
            this.numAutoConnect.Tag = "The interval in seconds the server agent enumerate sessions and updates its knowledge base";
            this.numAutoConnect.ValueChanged += new System.EventHandler(this.numAutoConnect_ValueChanged);
            // 
            // numAggregationInterval
            // 
            this.numAggregationInterval.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numAggregationInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numAggregationInterval.Enabled = false;
            this.numAggregationInterval.Location = new System.Drawing.Point(305, 21);
            this.numAggregationInterval.MinValue = 0;
            this.numAggregationInterval.Name = "numAggregationInterval";
            this.numAggregationInterval.ShowUpDown = true;
            this.numAggregationInterval.Size = new System.Drawing.Size(62, 20);
            this.numAggregationInterval.TabIndex = 10;
            this.numAggregationInterval.Tag = "The interval in seconds the server agent enumerate processes and updates its knowledge base";
            this.numAggregationInterval.ValueChanged += new System.EventHandler(this.numAggregationInterval_ValueChanged);
            // 
            // ucAgentConfigSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupPanel1);
            this.Name = "ucAgentConfigSettings";
            this.Size = new System.Drawing.Size(796, 677);
            ((System.ComponentModel.ISupportInitialize)(this.numProc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPerfCollect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPerfSend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numProfile)).EndInit();
            this.groupPanel1.ResumeLayout(false);
            this.pnlAgent.ResumeLayout(false);
            this.pnlLocal.ResumeLayout(false);
            this.pnlBucket.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numBucketTimout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBucketSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoConnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAggregationInterval)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblProcessEnumeration;
        private DevComponents.DotNetBar.LabelX lblSessionEnum;
        private DevComponents.DotNetBar.LabelX lblPerfCollect;
        private DevComponents.DotNetBar.LabelX lblDelta;
        private DevComponents.DotNetBar.LabelX lblPerfSend;
        private DevComponents.DotNetBar.LabelX lblProfile;
        private DevComponents.Editors.IntegerInput numProc;
        private DevComponents.Editors.IntegerInput numSession;
        private DevComponents.Editors.IntegerInput numPerfCollect;
        private DevComponents.Editors.IntegerInput numDelta;
        private DevComponents.Editors.IntegerInput numPerfSend;
        private DevComponents.Editors.IntegerInput numProfile;
        private DevComponents.DotNetBar.LabelX lblPost;
        private DevComponents.DotNetBar.ButtonX btnPost;
        private ucCountersCriticalValues ucCountersCriticalValues1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private DevComponents.DotNetBar.Controls.GroupPanel pnlAgent;
        private DevComponents.DotNetBar.Controls.GroupPanel pnlLocal;
        private DevComponents.DotNetBar.LabelX lblAggregationInterval;
        private DevComponents.DotNetBar.LabelX lblAutoConnect;
        private DevComponents.Editors.IntegerInput numAutoConnect;
        private DevComponents.Editors.IntegerInput numAggregationInterval;
        private DevComponents.DotNetBar.Controls.GroupPanel pnlBucket;
        private DevComponents.DotNetBar.LabelX lblBucketTimeout;
        private DevComponents.DotNetBar.LabelX lblBucketSize;
        private DevComponents.Editors.IntegerInput numBucketTimout;
        private DevComponents.Editors.IntegerInput numBucketSize;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbGridBinded;
    }
}
