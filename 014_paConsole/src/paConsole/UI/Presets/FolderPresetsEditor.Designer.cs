namespace paConsole.UI.Presets
{
    partial class FolderPresetsEditor
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel viewsPanel;
        private System.Windows.Forms.CheckBox checkInherit;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel2;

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
            this.viewsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.checkInherit = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewsPanel
            // 
            this.viewsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewsPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.viewsPanel.Location = new System.Drawing.Point(0, 67);
            this.viewsPanel.Name = "viewsPanel";
            this.viewsPanel.Size = new System.Drawing.Size(528, 259);
            this.viewsPanel.TabIndex = 1;
            this.viewsPanel.WrapContents = false;
            // 
            // checkInherit
            // 
            this.checkInherit.AutoSize = true;
            this.checkInherit.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkInherit.Location = new System.Drawing.Point(0, 30);
            this.checkInherit.Name = "checkInherit";
            this.checkInherit.Padding = new System.Windows.Forms.Padding(10);
            this.checkInherit.Size = new System.Drawing.Size(528, 37);
            this.checkInherit.TabIndex = 0;
            this.checkInherit.Text = "Inherit default settings";
            this.checkInherit.UseVisualStyleBackColor = true;
            this.checkInherit.CheckedChanged += new System.EventHandler(this.checkInherit_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.viewsPanel);
            this.panel1.Controls.Add(this.checkInherit);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(528, 326);
            this.panel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(534, 345);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Default Column Presets";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(10, 10, 10, 3);
            this.label1.Size = new System.Drawing.Size(528, 30);
            this.label1.TabIndex = 2;
            this.label1.Text = "Use the area below to define this folder\'s default column presets for each view";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(10);
            this.panel2.Size = new System.Drawing.Size(554, 365);
            this.panel2.TabIndex = 0;
            // 
            // FolderPresetsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel2);
            this.Name = "FolderPresetsEditor";
            this.Size = new System.Drawing.Size(554, 365);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
