namespace paConsole.UI.Dialogs.HistoricalReporting
{
    partial class ucAddMailToHR
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ucAddMailToHR()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.panelFirst = new DevComponents.DotNetBar.PanelEx();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.comboBoxSuffixes = new System.Windows.Forms.ComboBox();
            this.txtPrefix = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblSplitter = new DevComponents.DotNetBar.LabelX();
            this.panelFirst.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFirst
            // 
            this.panelFirst.Controls.Add(this.btnRemove);
            this.panelFirst.Controls.Add(this.comboBoxSuffixes);
            this.panelFirst.Controls.Add(this.txtPrefix);
            this.panelFirst.Controls.Add(this.lblSplitter);
            // 
            // 
            // 
            this.panelFirst.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelFirst.Location = new System.Drawing.Point(0, 0);
            this.panelFirst.Name = "panelFirst";
            this.panelFirst.Size = new System.Drawing.Size(505, 29);
            this.panelFirst.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelFirst.TabIndex = 7;
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(3, 4);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(28, 20);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Click += new System.EventHandler(this.OnBtnRemoveClicked);
            // 
            // comboBoxSuffixes
            // 
            this.comboBoxSuffixes.FormattingEnabled = true;
            this.comboBoxSuffixes.Location = new System.Drawing.Point(279, 4);
            this.comboBoxSuffixes.Name = "comboBoxSuffixes";
            this.comboBoxSuffixes.Size = new System.Drawing.Size(223, 21);
            this.comboBoxSuffixes.TabIndex = 6;
            this.comboBoxSuffixes.SelectedValueChanged += new System.EventHandler(this.OncomboBoxSuffixesSelectedValueChanged);
            this.comboBoxSuffixes.TextUpdate += new System.EventHandler(this.OncomboBoxSuffixesTextUpdate);
            // 
            // txtPrefix
            // 
            this.txtPrefix.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtPrefix.Border.Class = "TextBoxBorder";
            this.txtPrefix.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPrefix.DisabledBackColor = System.Drawing.Color.White;
            this.txtPrefix.ForeColor = System.Drawing.Color.Black;
            this.txtPrefix.Location = new System.Drawing.Point(36, 4);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.PreventEnterBeep = true;
            this.txtPrefix.Size = new System.Drawing.Size(221, 20);
            this.txtPrefix.TabIndex = 4;
            this.txtPrefix.WatermarkText = "Enter email prefix here";
            this.txtPrefix.TextChanged += new System.EventHandler(this.OntextBoxPrefixTextChanged);
            // 
            // lblSplitter
            // 
            // 
            // 
            // 
            this.lblSplitter.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSplitter.Location = new System.Drawing.Point(262, 1);
            this.lblSplitter.Name = "lblSplitter";
            this.lblSplitter.Size = new System.Drawing.Size(14, 26);
            this.lblSplitter.TabIndex = 5;
            this.lblSplitter.Text = "@";
            // 
            // ucAddMailToHR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFirst);
            this.Name = "ucAddMailToHR";
            this.Size = new System.Drawing.Size(505, 29);
            this.panelFirst.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelFirst;

        private DevComponents.DotNetBar.ButtonX btnRemove;
        private System.Windows.Forms.ComboBox comboBoxSuffixes;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPrefix;
        private DevComponents.DotNetBar.LabelX lblSplitter;
    }
}
