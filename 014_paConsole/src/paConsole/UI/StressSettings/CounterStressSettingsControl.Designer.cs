namespace paConsole.UI.StressSettings
{
    partial class CounterStressSettingsControl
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

        private void InitializeComponent()
        {
            this.lblSeverityBy = new DevComponents.DotNetBar.LabelX();
            this.cbxSeverityBy = new System.Windows.Forms.ComboBox();
            this.cbxNA = new System.Windows.Forms.ComboBox();
            this.lblNA = new DevComponents.DotNetBar.LabelX();
            this.cbxInherit = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblNote2 = new DevComponents.DotNetBar.LabelX();
            this.lblNoteText = new DevComponents.DotNetBar.LabelX();
            this.lblNote1 = new DevComponents.DotNetBar.LabelX();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.counterStressThresholdMid = new CounterStressThresholdControl();
            this.counterStressThresholdHigh = new CounterStressThresholdControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSeverityBy
            // 
            this.lblSeverityBy.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSeverityBy.Location = new System.Drawing.Point(52, 185);
            this.lblSeverityBy.Name = "lblSeverityBy";
            this.lblSeverityBy.Size = new System.Drawing.Size(75, 23);
            this.lblSeverityBy.TabIndex = 2;
            this.lblSeverityBy.Text = "Severity By";
            // 
            // cbxSeverityBy
            // 
            this.cbxSeverityBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSeverityBy.FormattingEnabled = true;
            this.cbxSeverityBy.Location = new System.Drawing.Point(155, 185);
            this.cbxSeverityBy.Name = "cbxSeverityBy";
            this.cbxSeverityBy.Size = new System.Drawing.Size(191, 21);
            this.cbxSeverityBy.TabIndex = 3;
            this.cbxSeverityBy.SelectedIndexChanged += new System.EventHandler(this.cbxSeverityBy_SelectedIndexChanged);
            // 
            // cbxNA
            // 
            this.cbxNA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNA.FormattingEnabled = true;
            this.cbxNA.Location = new System.Drawing.Point(155, 212);
            this.cbxNA.Name = "cbxNA";
            this.cbxNA.Size = new System.Drawing.Size(191, 21);
            this.cbxNA.TabIndex = 4;
            this.cbxNA.SelectedIndexChanged += new System.EventHandler(this.cbxNA_SelectedIndexChanged);
            // 
            // lblNA
            // 
            this.lblNA.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNA.Location = new System.Drawing.Point(52, 210);
            this.lblNA.Name = "lblNA";
            this.lblNA.Size = new System.Drawing.Size(29, 23);
            this.lblNA.TabIndex = 4;
            this.lblNA.Text = "N/A";
            // 
            // cbxInherit
            // 
            this.cbxInherit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxInherit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxInherit.FocusCuesEnabled = false;
            this.cbxInherit.Location = new System.Drawing.Point(11, 3);
            this.cbxInherit.Name = "cbxInherit";
            this.cbxInherit.Size = new System.Drawing.Size(393, 23);
            this.cbxInherit.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.cbxInherit.TabIndex = 0;
            this.cbxInherit.Text = "  Inherit";
            this.cbxInherit.CheckedChanged += new System.EventHandler(this.cbxInherit_CheckedChanged);
            // 
            // lblNote2
            // 
            this.lblNote2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNote2.Location = new System.Drawing.Point(42, 2);
            this.lblNote2.Name = "lblNote2";
            this.lblNote2.Size = new System.Drawing.Size(162, 20);
            this.lblNote2.TabIndex = 5;
            this.lblNote2.Text = "Optional values for this counter:";
            this.lblNote2.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblNote2.WordWrap = true;
            // 
            // lblNoteText
            // 
            this.lblNoteText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNoteText.Location = new System.Drawing.Point(11, 19);
            this.lblNoteText.Name = "lblNoteText";
            this.lblNoteText.Size = new System.Drawing.Size(340, 30);
            this.lblNoteText.TabIndex = 6;
            this.lblNoteText.WordWrap = true;
            // 
            // lblNote1
            // 
            this.lblNote1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNote1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblNote1.Location = new System.Drawing.Point(5, 1);
            this.lblNote1.Name = "lblNote1";
            this.lblNote1.Size = new System.Drawing.Size(39, 22);
            this.lblNote1.TabIndex = 10;
            this.lblNote1.Text = "Note:";
            this.lblNote1.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(3, 22);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lblNote2);
            this.splitContainer1.Panel1.Controls.Add(this.lblNote1);
            this.splitContainer1.Panel1.Controls.Add(this.lblNoteText);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.counterStressThresholdMid);
            this.splitContainer1.Panel2.Controls.Add(this.counterStressThresholdHigh);
            this.splitContainer1.Panel2.Controls.Add(this.cbxNA);
            this.splitContainer1.Panel2.Controls.Add(this.lblSeverityBy);
            this.splitContainer1.Panel2.Controls.Add(this.lblNA);
            this.splitContainer1.Panel2.Controls.Add(this.cbxSeverityBy);
            this.splitContainer1.Size = new System.Drawing.Size(400, 290);
            this.splitContainer1.SplitterDistance = 50;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 11;
            // 
            // counterStressThresholdMid
            // 
            this.counterStressThresholdMid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.counterStressThresholdMid.BackColor = System.Drawing.Color.Transparent;
            this.counterStressThresholdMid.Location = new System.Drawing.Point(-14, 3);
            this.counterStressThresholdMid.Name = "counterStressThresholdMid";
            this.counterStressThresholdMid.Size = new System.Drawing.Size(407, 90);
            this.counterStressThresholdMid.TabIndex = 1;
            this.counterStressThresholdMid.TresholdValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.counterStressThresholdMid.UICounter = null;
            this.counterStressThresholdMid.OnCounterThresholdChanged += new System.EventHandler<CounterThresholdChangedEventArgs>(this.counterStressThresholdHigh_OnCounterThresholdChanged);
            // 
            // counterStressThresholdHigh
            // 
            this.counterStressThresholdHigh.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.counterStressThresholdHigh.BackColor = System.Drawing.Color.Transparent;
            this.counterStressThresholdHigh.Location = new System.Drawing.Point(-14, 92);
            this.counterStressThresholdHigh.Name = "counterStressThresholdHigh";
            this.counterStressThresholdHigh.Size = new System.Drawing.Size(407, 90);
            this.counterStressThresholdHigh.TabIndex = 2;
            this.counterStressThresholdHigh.TresholdValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.counterStressThresholdHigh.UICounter = null;
            this.counterStressThresholdHigh.OnCounterThresholdChanged += new System.EventHandler<CounterThresholdChangedEventArgs>(this.counterStressThresholdMid_OnCounterThresholdChanged);
            // 
            // CounterStressSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.cbxInherit);
            this.DoubleBuffered = true;
            this.Name = "CounterStressSettingsControl";
            this.Size = new System.Drawing.Size(366, 284);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private CounterStressThresholdControl counterStressThresholdMid;
        private CounterStressThresholdControl counterStressThresholdHigh;
        private DevComponents.DotNetBar.LabelX lblSeverityBy;
        private System.Windows.Forms.ComboBox cbxSeverityBy;
        private System.Windows.Forms.ComboBox cbxNA;
        private DevComponents.DotNetBar.LabelX lblNA;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxInherit;
        private DevComponents.DotNetBar.LabelX lblNote2;
        private DevComponents.DotNetBar.LabelX lblNoteText;
        private DevComponents.DotNetBar.LabelX lblNote1;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
