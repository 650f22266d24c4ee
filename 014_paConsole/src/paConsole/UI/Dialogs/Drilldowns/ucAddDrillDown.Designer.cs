using CalnoRix.UMPrivateCloud.Lib;

namespace paConsole.UI.Dialogs.Drilldowns
{
    partial class ucAddDrillDown
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboToPresetName;
        private System.Windows.Forms.ComboBox comboToView;
        private System.Windows.Forms.ComboBox comboSortBy;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton rbAscending;
        private System.Windows.Forms.RadioButton rbDescending;
        private System.Windows.Forms.ToolTip toolTipDrillDownTo;
        private System.Windows.Forms.ToolTip toolTipSortBy;
        private System.Windows.Forms.CheckBox cbIgnoreVirtualExpert;
        private ucAddVirtualExpertRule viewColumn1;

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
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboToPresetName = new System.Windows.Forms.ComboBox();
            this.comboToView = new System.Windows.Forms.ComboBox();
            this.comboSortBy = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.rbAscending = new System.Windows.Forms.RadioButton();
            this.rbDescending = new System.Windows.Forms.RadioButton();
            this.toolTipDrillDownTo = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipSortBy = new System.Windows.Forms.ToolTip(this.components);
            this.cbIgnoreVirtualExpert = new System.Windows.Forms.CheckBox();
            this.viewColumn1 = new paConsole.UI.Dialogs.Drilldowns.ucAddVirtualExpertRule();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label3.Location = new System.Drawing.Point(50, 197);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Name";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label4.Location = new System.Drawing.Point(50, 162);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(37, 16);
            this.label4.TabIndex = 4;
            this.label4.Text = "View";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label5.Location = new System.Drawing.Point(23, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(219, 16);
            this.label5.TabIndex = 3;
            this.label5.Text = "Apply the following view and preset:";
            // 
            // comboToPresetName
            // 
            this.comboToPresetName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboToPresetName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboToPresetName.FormattingEnabled = true;
            this.comboToPresetName.Location = new System.Drawing.Point(183, 192);
            this.comboToPresetName.Name = "comboToPresetName";
            this.comboToPresetName.Size = new System.Drawing.Size(283, 24);
            this.comboToPresetName.TabIndex = 15;
            this.comboToPresetName.SelectedIndexChanged += new System.EventHandler(this.comboToPresetName_SelectedIndexChanged);
            this.comboToPresetName.SelectionChangeCommitted += new System.EventHandler(this.comboToPresetName_SelectionChangeCommitted);
            // 
            // comboToView
            // 
            this.comboToView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboToView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboToView.FormattingEnabled = true;
            this.comboToView.Location = new System.Drawing.Point(183, 157);
            this.comboToView.Name = "comboToView";
            this.comboToView.Size = new System.Drawing.Size(283, 24);
            this.comboToView.TabIndex = 14;
            this.comboToView.SelectionChangeCommitted += new System.EventHandler(this.comboToView_SelectionChangeCommitted);
            // 
            // comboSortBy
            // 
            this.comboSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSortBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboSortBy.FormattingEnabled = true;
            this.comboSortBy.Location = new System.Drawing.Point(183, 227);
            this.comboSortBy.Name = "comboSortBy";
            this.comboSortBy.Size = new System.Drawing.Size(283, 24);
            this.comboSortBy.TabIndex = 18;
            this.comboSortBy.SelectionChangeCommitted += new System.EventHandler(this.rbSortBy_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label6.Location = new System.Drawing.Point(50, 230);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 16);
            this.label6.TabIndex = 17;
            this.label6.Text = "Sort by";
            // 
            // rbAscending
            // 
            this.rbAscending.AutoSize = true;
            this.rbAscending.Enabled = false;
            this.rbAscending.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.rbAscending.Location = new System.Drawing.Point(183, 276);
            this.rbAscending.Name = "rbAscending";
            this.rbAscending.Size = new System.Drawing.Size(90, 20);
            this.rbAscending.TabIndex = 20;
            this.rbAscending.Text = "Ascending";
            this.rbAscending.UseVisualStyleBackColor = true;
            // 
            // rbDescending
            // 
            this.rbDescending.AutoSize = true;
            this.rbDescending.Checked = true;
            this.rbDescending.Enabled = false;
            this.rbDescending.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.rbDescending.Location = new System.Drawing.Point(183, 302);
            this.rbDescending.Name = "rbDescending";
            this.rbDescending.Size = new System.Drawing.Size(99, 20);
            this.rbDescending.TabIndex = 21;
            this.rbDescending.TabStop = true;
            this.rbDescending.Text = "Descending";
            this.rbDescending.UseVisualStyleBackColor = true;
            this.rbDescending.CheckedChanged += new System.EventHandler(this.rbDescending_CheckedChanged);
            // 
            // toolTipDrillDownTo
            // 
            this.toolTipDrillDownTo.AutoPopDelay = 500000000;
            this.toolTipDrillDownTo.InitialDelay = 500;
            this.toolTipDrillDownTo.ReshowDelay = 100;
            // 
            // cbIgnoreVirtualExpert
            // 
            this.cbIgnoreVirtualExpert.AutoSize = true;
            this.cbIgnoreVirtualExpert.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.cbIgnoreVirtualExpert.Location = new System.Drawing.Point(26, 351);
            this.cbIgnoreVirtualExpert.Name = "cbIgnoreVirtualExpert";
            this.cbIgnoreVirtualExpert.Size = new System.Drawing.Size(167, 20);
            this.cbIgnoreVirtualExpert.TabIndex = 22;
            this.cbIgnoreVirtualExpert.Text = " Ignore by Virtual Expert";
            this.cbIgnoreVirtualExpert.UseVisualStyleBackColor = true;
            this.cbIgnoreVirtualExpert.CheckedChanged += new System.EventHandler(this.checkBoxIgnoreVirtualExpert_CheckedChanged);
            // 
            // viewColumn1
            // 
            this.viewColumn1.Filter = null;
            this.viewColumn1.Location = new System.Drawing.Point(20, 21);
            this.viewColumn1.Name = "ucAddVirtualExpertRule1";
            this.viewColumn1.Size = new System.Drawing.Size(541, 100);
            this.viewColumn1.TabIndex = 23;
            // 
            // ucAddDrillDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.viewColumn1);
            this.Controls.Add(this.cbIgnoreVirtualExpert);
            this.Controls.Add(this.rbDescending);
            this.Controls.Add(this.rbAscending);
            this.Controls.Add(this.comboSortBy);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboToPresetName);
            this.Controls.Add(this.comboToView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Name = "ucAddDrillDown";
            this.Size = new System.Drawing.Size(660, 388);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}
