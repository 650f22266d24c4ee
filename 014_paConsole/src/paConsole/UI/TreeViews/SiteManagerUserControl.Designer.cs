using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.TreeViews
{
    partial class SiteManagerUserControl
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
            this.firstRow = new System.Windows.Forms.Label();
            this.secondRow = new System.Windows.Forms.Label();
            this.comboBoxSite = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.SuspendLayout();
            // 
            // firstRow
            // 
            this.firstRow.AutoSize = true;
            this.firstRow.Dock = System.Windows.Forms.DockStyle.Top;
            this.firstRow.Location = new System.Drawing.Point(0, 0);
            this.firstRow.Margin = new System.Windows.Forms.Padding(3);
            this.firstRow.Name = "firstRow";
            this.firstRow.Padding = new System.Windows.Forms.Padding(3);
            this.firstRow.Size = new System.Drawing.Size(51, 19);
            this.firstRow.TabIndex = 0;
            this.firstRow.Text = "firstRow";
            // 
            // secondRow
            // 
            this.secondRow.AutoSize = true;
            this.secondRow.Dock = System.Windows.Forms.DockStyle.Top;
            this.secondRow.Location = new System.Drawing.Point(0, 19);
            this.secondRow.Margin = new System.Windows.Forms.Padding(3);
            this.secondRow.Name = "secondRow";
            this.secondRow.Padding = new System.Windows.Forms.Padding(3);
            this.secondRow.Size = new System.Drawing.Size(70, 19);
            this.secondRow.TabIndex = 2;
            this.secondRow.Text = "secondRow";
            // 
            // comboBoxSite
            // 
            this.comboBoxSite.DisplayMember = "Text";
            this.comboBoxSite.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBoxSite.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSite.FormattingEnabled = true;
            this.comboBoxSite.ItemHeight = 15;
            this.comboBoxSite.Location = new System.Drawing.Point(0, 38);
            this.comboBoxSite.Name = "comboBoxSite";
            this.comboBoxSite.Size = new System.Drawing.Size(300, 21);
            this.comboBoxSite.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.comboBoxSite.TabIndex = 4;
            // 
            // SiteManagerUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.comboBoxSite);
            this.Controls.Add(this.secondRow);
            this.Controls.Add(this.firstRow);
            this.Name = "SiteManagerUserControl";
            this.Size = new System.Drawing.Size(300, 70);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label firstRow;
        private System.Windows.Forms.Label secondRow;
        private ComboBoxEx comboBoxSite;
    }
}
