namespace paConsole.UI.Dialogs.Drilldowns
{
    /// <summary>
    /// Drill down add rule dialog
    /// </summary>
    partial class ucAddVirtualExpertRule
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
            this.btnAddFilter = new System.Windows.Forms.Button();
            this.comboFromColumn = new System.Windows.Forms.ComboBox();
            this.comboFromView = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.drilldownFrom = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnAddFilter
            // 
            this.btnAddFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnAddFilter.Location = new System.Drawing.Point(458, 69);
            this.btnAddFilter.Name = "btnAddFilter";
            this.btnAddFilter.Size = new System.Drawing.Size(75, 23);
            this.btnAddFilter.TabIndex = 22;
            this.btnAddFilter.Text = "Add filter";
            this.btnAddFilter.UseVisualStyleBackColor = true;
            this.btnAddFilter.Click += new System.EventHandler(this.btnAddFilter_Click);
            // 
            // comboFromColumn
            // 
            this.comboFromColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFromColumn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboFromColumn.FormattingEnabled = true;
            this.comboFromColumn.Location = new System.Drawing.Point(163, 69);
            this.comboFromColumn.Name = "comboFromColumn";
            this.comboFromColumn.Size = new System.Drawing.Size(283, 24);
            this.comboFromColumn.TabIndex = 21;
            this.comboFromColumn.SelectionChangeCommitted += new System.EventHandler(this.ComboFromColumn_SelectionChangeCommitted);
            // 
            // comboFromView
            // 
            this.comboFromView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFromView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboFromView.FormattingEnabled = true;
            this.comboFromView.Location = new System.Drawing.Point(163, 34);
            this.comboFromView.Name = "comboFromView";
            this.comboFromView.Size = new System.Drawing.Size(283, 24);
            this.comboFromView.TabIndex = 20;
            this.comboFromView.SelectionChangeCommitted += new System.EventHandler(this.ComboFromView_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new System.Drawing.Point(30, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 16);
            this.label2.TabIndex = 19;
            this.label2.Text = "Column";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(30, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 16);
            this.label1.TabIndex = 18;
            this.label1.Text = "View";
            // 
            // drilldownFrom
            // 
            this.drilldownFrom.AutoSize = true;
            this.drilldownFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.drilldownFrom.Location = new System.Drawing.Point(3, 10);
            this.drilldownFrom.Name = "drilldownFrom";
            this.drilldownFrom.Size = new System.Drawing.Size(246, 16);
            this.drilldownFrom.TabIndex = 17;
            this.drilldownFrom.Text = "When investigating the following column:";
            // 
            // ucAddVirtualExpertRule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAddFilter);
            this.Controls.Add(this.comboFromColumn);
            this.Controls.Add(this.comboFromView);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.drilldownFrom);
            this.Name = "ucAddVirtualExpertRule";
            this.Size = new System.Drawing.Size(541, 100);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnAddFilter;
        private System.Windows.Forms.ComboBox comboFromColumn;
        private System.Windows.Forms.ComboBox comboFromView;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label drilldownFrom;
    }
}
