namespace paConsole.UI.CountersConfig
{
    partial class ucCounterConfig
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCounterConfig));
            this.panelCounter = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.txtDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.comboCounterType = new System.Windows.Forms.ComboBox();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.transparentTableLayoutPanel2 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblMedium = new DevComponents.DotNetBar.LabelX();
            this.MidValue = new System.Windows.Forms.NumericUpDown();
            this.lblHigh = new DevComponents.DotNetBar.LabelX();
            this.HighValue = new System.Windows.Forms.NumericUpDown();
            this.midPrev = new ucCounterPreview();
            this.highPrev = new ucCounterPreview();
            this.groupPanel2 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.comboCalculation = new System.Windows.Forms.ComboBox();
            this.comboDisplayed = new System.Windows.Forms.ComboBox();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.panelRegular = new DevComponents.DotNetBar.PanelEx();
            this.textDescriptionRegular = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.tabControl1 = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabCounter = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabRegular = new DevComponents.DotNetBar.TabItem(this.components);
            this.superTooltip1 = new DevComponents.DotNetBar.SuperTooltip();
            this.panelCounter.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            this.transparentTableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MidValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighValue)).BeginInit();
            this.groupPanel2.SuspendLayout();
            this.panelRegular.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabControlPanel1.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCounter
            // 
            this.panelCounter.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelCounter.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelCounter.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelCounter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCounter.Location = new System.Drawing.Point(1, 1);
            this.panelCounter.Name = "panelCounter";
            this.panelCounter.Size = new System.Drawing.Size(591, 419);
            this.panelCounter.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelCounter.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelCounter.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelCounter.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelCounter.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelCounter.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelCounter.Style.GradientAngle = 90;
            this.panelCounter.TabIndex = 18;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 145F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX6, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.txtDescription, 0, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX5, 0, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.comboCounterType, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.groupPanel1, 0, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.groupPanel2, 0, 4);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 8;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(591, 419);
            this.transparentTableLayoutPanel1.TabIndex = 17;
            // 
            // labelX6
            // 
            this.labelX6.BackgroundStyle.Class = "";
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX6.Location = new System.Drawing.Point(3, 3);
            this.labelX6.Name = "labelX6";
            this.labelX6.PaddingLeft = 2;
            this.labelX6.Size = new System.Drawing.Size(139, 19);
            this.labelX6.TabIndex = 0;
            this.labelX6.Text = "Description:";
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.Color.White;
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.txtDescription, 3);
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.Location = new System.Drawing.Point(3, 28);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new System.Drawing.Size(585, 94);
            this.txtDescription.TabIndex = 0;
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.Class = "";
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX5.Location = new System.Drawing.Point(3, 128);
            this.labelX5.Name = "labelX5";
            this.labelX5.PaddingLeft = 2;
            this.labelX5.Size = new System.Drawing.Size(139, 19);
            this.labelX5.TabIndex = 13;
            this.labelX5.Text = "Counter Type:";
            // 
            // comboCounterType
            // 
            this.transparentTableLayoutPanel1.SetColumnSpan(this.comboCounterType, 2);
            this.comboCounterType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboCounterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCounterType.FormattingEnabled = true;
            this.comboCounterType.Location = new System.Drawing.Point(148, 128);
            this.comboCounterType.Name = "comboCounterType";
            this.comboCounterType.Size = new System.Drawing.Size(440, 21);
            this.comboCounterType.TabIndex = 1;
            this.comboCounterType.SelectedIndexChanged += new System.EventHandler(this.comboCounterType_SelectedIndexChanged);
            // 
            // groupPanel1
            // 
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.groupPanel1, 3);
            this.groupPanel1.Controls.Add(this.transparentTableLayoutPanel2);
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel1.Location = new System.Drawing.Point(3, 153);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(585, 114);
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
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.Class = "";
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.Class = "";
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 19;
            this.groupPanel1.Text = "Severity Thresholds";
            // 
            // transparentTableLayoutPanel2
            // 
            this.transparentTableLayoutPanel2.ColumnCount = 7;
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.transparentTableLayoutPanel2.Controls.Add(this.lblMedium, 1, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.MidValue, 2, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.lblHigh, 4, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.HighValue, 5, 1);
            this.transparentTableLayoutPanel2.Controls.Add(this.midPrev, 1, 0);
            this.transparentTableLayoutPanel2.Controls.Add(this.highPrev, 4, 0);
            this.transparentTableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel2.Name = "transparentTableLayoutPanel2";
            this.transparentTableLayoutPanel2.RowCount = 2;
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel2.Size = new System.Drawing.Size(579, 93);
            this.transparentTableLayoutPanel2.TabIndex = 0;
            // 
            // lblMedium
            // 
            this.lblMedium.BackgroundStyle.Class = "";
            this.lblMedium.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMedium.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMedium.Location = new System.Drawing.Point(4, 71);
            this.lblMedium.Name = "lblMedium";
            this.lblMedium.Size = new System.Drawing.Size(44, 19);
            this.lblMedium.TabIndex = 4;
            this.lblMedium.Text = "Medium:";
            // 
            // MidValue
            // 
            this.MidValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MidValue.Location = new System.Drawing.Point(54, 71);
            this.MidValue.Name = "MidValue";
            this.MidValue.Size = new System.Drawing.Size(230, 20);
            this.MidValue.TabIndex = 0;
            this.MidValue.ValueChanged += new System.EventHandler(this.MidValue_ValueChanged);
            // 
            // lblHigh
            // 
            this.lblHigh.BackgroundStyle.Class = "";
            this.lblHigh.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHigh.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHigh.Location = new System.Drawing.Point(295, 71);
            this.lblHigh.Name = "lblHigh";
            this.lblHigh.Size = new System.Drawing.Size(44, 19);
            this.lblHigh.TabIndex = 5;
            this.lblHigh.Text = "High:";
            // 
            // HighValue
            // 
            this.HighValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HighValue.Location = new System.Drawing.Point(345, 71);
            this.HighValue.Name = "HighValue";
            this.HighValue.Size = new System.Drawing.Size(230, 20);
            this.HighValue.TabIndex = 1;
            this.HighValue.ValueChanged += new System.EventHandler(this.HighValue_ValueChanged);
            // 
            // midPrev
            // 
            this.midPrev.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.transparentTableLayoutPanel2.SetColumnSpan(this.midPrev, 2);
            this.midPrev.Dock = System.Windows.Forms.DockStyle.Fill;
            this.midPrev.Location = new System.Drawing.Point(4, 3);
            this.midPrev.Name = "midPrev";
            this.midPrev.Size = new System.Drawing.Size(280, 62);
            this.midPrev.TabIndex = 7;
            // 
            // highPrev
            // 
            this.highPrev.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.transparentTableLayoutPanel2.SetColumnSpan(this.highPrev, 2);
            this.highPrev.Dock = System.Windows.Forms.DockStyle.Fill;
            this.highPrev.Location = new System.Drawing.Point(295, 3);
            this.highPrev.Name = "highPrev";
            this.highPrev.Size = new System.Drawing.Size(280, 62);
            this.highPrev.TabIndex = 8;
            // 
            // groupPanel2
            // 
            this.groupPanel2.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.groupPanel2, 3);
            this.groupPanel2.Controls.Add(this.buttonX2);
            this.groupPanel2.Controls.Add(this.buttonX1);
            this.groupPanel2.Controls.Add(this.labelX4);
            this.groupPanel2.Controls.Add(this.comboCalculation);
            this.groupPanel2.Controls.Add(this.comboDisplayed);
            this.groupPanel2.Controls.Add(this.labelX3);
            this.groupPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel2.Location = new System.Drawing.Point(3, 273);
            this.groupPanel2.Name = "groupPanel2";
            this.transparentTableLayoutPanel1.SetRowSpan(this.groupPanel2, 3);
            this.groupPanel2.Size = new System.Drawing.Size(585, 80);
            this.groupPanel2.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupPanel2.Style.BackColorGradientAngle = 90;
            this.groupPanel2.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupPanel2.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderBottomWidth = 1;
            this.groupPanel2.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel2.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderLeftWidth = 1;
            this.groupPanel2.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderRightWidth = 1;
            this.groupPanel2.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderTopWidth = 1;
            this.groupPanel2.Style.Class = "";
            this.groupPanel2.Style.CornerDiameter = 4;
            this.groupPanel2.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel2.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel2.StyleMouseDown.Class = "";
            this.groupPanel2.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel2.StyleMouseOver.Class = "";
            this.groupPanel2.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel2.TabIndex = 22;
            this.groupPanel2.Text = "Advanced Settings";
            // 
            // buttonX2
            // 
            this.buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX2.FocusCuesEnabled = false;
            this.buttonX2.Image = ((System.Drawing.Image)(resources.GetObject("buttonX2.Image")));
            this.buttonX2.Location = new System.Drawing.Point(4, 29);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.buttonX2.Size = new System.Drawing.Size(19, 19);
            this.buttonX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX2.TabIndex = 28;
            this.buttonX2.Tooltip = "Determines the value to be used for calculating the color-coded severity thresholds.\r\nFor rapidly fluctuating counters, it is recommended to avoid using current value.";
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX1.FocusCuesEnabled = false;
            this.buttonX1.Image = ((System.Drawing.Image)(resources.GetObject("buttonX1.Image")));
            this.buttonX1.Location = new System.Drawing.Point(4, 3);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.buttonX1.Size = new System.Drawing.Size(19, 21);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.TabIndex = 27;
            this.buttonX1.Tooltip = "Determines the value to be used for display, sorting and grouping in the information grid.";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(28, 5);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(100, 19);
            this.labelX4.TabIndex = 24;
            this.labelX4.Text = "Value for display:";
            // 
            // comboCalculation
            // 
            this.comboCalculation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboCalculation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCalculation.FormattingEnabled = true;
            this.comboCalculation.Location = new System.Drawing.Point(131, 30);
            this.comboCalculation.Name = "comboCalculation";
            this.comboCalculation.Size = new System.Drawing.Size(445, 21);
            this.comboCalculation.TabIndex = 1;
            this.comboCalculation.SelectedIndexChanged += new System.EventHandler(this.comboCalculation_SelectedIndexChanged);
            // 
            // comboDisplayed
            // 
            this.comboDisplayed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboDisplayed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDisplayed.FormattingEnabled = true;
            this.comboDisplayed.Location = new System.Drawing.Point(131, 5);
            this.comboDisplayed.Name = "comboDisplayed";
            this.comboDisplayed.Size = new System.Drawing.Size(445, 21);
            this.comboDisplayed.TabIndex = 0;
            this.comboDisplayed.SelectedIndexChanged += new System.EventHandler(this.comboDisplayed_SelectedIndexChanged);
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(28, 30);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(100, 19);
            this.labelX3.TabIndex = 23;
            this.labelX3.Text = "Value for severity:";
            // 
            // panelRegular
            // 
            this.panelRegular.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelRegular.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelRegular.Controls.Add(this.textDescriptionRegular);
            this.panelRegular.Controls.Add(this.labelX7);
            this.panelRegular.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRegular.Location = new System.Drawing.Point(1, 1);
            this.panelRegular.Name = "panelRegular";
            this.panelRegular.Size = new System.Drawing.Size(591, 419);
            this.panelRegular.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelRegular.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelRegular.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelRegular.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelRegular.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelRegular.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelRegular.Style.GradientAngle = 90;
            this.panelRegular.TabIndex = 19;
            // 
            // textDescriptionRegular
            // 
            this.textDescriptionRegular.BackColor = System.Drawing.Color.White;
            this.textDescriptionRegular.Border.Class = "TextBoxBorder";
            this.textDescriptionRegular.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textDescriptionRegular.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textDescriptionRegular.Location = new System.Drawing.Point(0, 32);
            this.textDescriptionRegular.Multiline = true;
            this.textDescriptionRegular.Name = "textDescriptionRegular";
            this.textDescriptionRegular.ReadOnly = true;
            this.textDescriptionRegular.Size = new System.Drawing.Size(591, 387);
            this.textDescriptionRegular.TabIndex = 10;
            // 
            // labelX7
            // 
            this.labelX7.BackgroundStyle.Class = "";
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX7.Location = new System.Drawing.Point(0, 0);
            this.labelX7.Name = "labelX7";
            this.labelX7.PaddingLeft = 2;
            this.labelX7.Size = new System.Drawing.Size(591, 32);
            this.labelX7.TabIndex = 9;
            this.labelX7.Text = "Description:";
            // 
            // tabControl1
            // 
            this.tabControl1.CanReorderTabs = true;
            this.tabControl1.Controls.Add(this.tabControlPanel1);
            this.tabControl1.Controls.Add(this.tabControlPanel2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl1.SelectedTabIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(593, 447);
            this.tabControl1.TabIndex = 22;
            this.tabControl1.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl1.Tabs.Add(this.tabCounter);
            this.tabControl1.Tabs.Add(this.tabRegular);
            this.tabControl1.TabStop = false;
            this.tabControl1.TabsVisible = false;
            this.tabControl1.Text = "tabControl1";
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.Controls.Add(this.panelCounter);
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(593, 421);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(179)))), ((int)(((byte)(231)))));
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabCounter;
            // 
            // tabCounter
            // 
            this.tabCounter.AttachedControl = this.tabControlPanel1;
            this.tabCounter.Name = "tabCounter";
            this.tabCounter.Text = "tabCounter";
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.Controls.Add(this.panelRegular);
            this.tabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel2.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel2.Size = new System.Drawing.Size(593, 421);
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(179)))), ((int)(((byte)(231)))));
            this.tabControlPanel2.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
            this.tabControlPanel2.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabIndex = 2;
            this.tabControlPanel2.TabItem = this.tabRegular;
            // 
            // tabRegular
            // 
            this.tabRegular.AttachedControl = this.tabControlPanel2;
            this.tabRegular.Name = "tabRegular";
            this.tabRegular.Text = "tabRegular";
            // 
            // superTooltip1
            // 
            this.superTooltip1.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
            // 
            // ucCounterConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "ucCounterConfig";
            this.Size = new System.Drawing.Size(593, 447);
            this.panelCounter.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.groupPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MidValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighValue)).EndInit();
            this.groupPanel2.ResumeLayout(false);
            this.panelRegular.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabControlPanel1.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NumericUpDown MidValue;
        private System.Windows.Forms.NumericUpDown HighValue;
        private DevComponents.DotNetBar.LabelX lblMedium;
        private DevComponents.DotNetBar.LabelX lblHigh;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDescription;
        private ucCounterPreview midPrev;
        private ucCounterPreview highPrev;
        private DevComponents.DotNetBar.LabelX labelX5;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX labelX6;
        private System.Windows.Forms.ComboBox comboCounterType;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel2;
        private DevComponents.DotNetBar.PanelEx panelCounter;
        private DevComponents.DotNetBar.PanelEx panelRegular;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.Controls.TextBoxX textDescriptionRegular;
        private DevComponents.DotNetBar.TabControl tabControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.TabItem tabCounter;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel2;
        private DevComponents.DotNetBar.TabItem tabRegular;
        private DevComponents.DotNetBar.SuperTooltip superTooltip1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel2;
        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private DevComponents.DotNetBar.LabelX labelX4;
        private System.Windows.Forms.ComboBox comboCalculation;
        private System.Windows.Forms.ComboBox comboDisplayed;
        private DevComponents.DotNetBar.LabelX labelX3;
    }
}
