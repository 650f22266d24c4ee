namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    partial class ucAdvKeys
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
            this.components = new System.ComponentModel.Container();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.selectedKeyLabel = new System.Windows.Forms.Label();
            this.targetHivesListView = new CalnoRix.RegMasterUI.Controls.HivesList();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.keysTreeView1 = new CalnoRix.RegMasterUI.Controls.KeysTreeView();
            this.cbxSelectAllTarget = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(215, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 27;
            this.label3.Text = "Hives:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "Parent Key:";
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56.47668F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 43.52332F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.transparentTableLayoutPanel1.Controls.Add(this.selectedKeyLabel, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.targetHivesListView, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.keysTreeView1, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.cbxSelectAllTarget, 2, 2);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.transparentTableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 4;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.333335F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 91.66666F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(386, 233);
            this.transparentTableLayoutPanel1.TabIndex = 28;
            // 
            // selectedKeyLabel
            // 
            this.selectedKeyLabel.AutoSize = true;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.selectedKeyLabel, 2);
            this.selectedKeyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedKeyLabel.Location = new System.Drawing.Point(10, 213);
            this.selectedKeyLabel.Name = "selectedKeyLabel";
            this.selectedKeyLabel.Size = new System.Drawing.Size(356, 20);
            this.selectedKeyLabel.TabIndex = 28;
            // 
            // targetHivesListView
            // 
            this.targetHivesListView.BackColor = System.Drawing.Color.White;
            this.targetHivesListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.targetHivesListView.CheckBoxes = true;
            this.targetHivesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.targetHivesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.targetHivesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.targetHivesListView.Location = new System.Drawing.Point(215, 18);
            this.targetHivesListView.Name = "targetHivesListView";
            this.targetHivesListView.Size = new System.Drawing.Size(151, 162);
            this.targetHivesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.targetHivesListView.TabIndex = 1;
            this.targetHivesListView.UseCompatibleStateImageBehavior = false;
            this.targetHivesListView.View = System.Windows.Forms.View.Details;
            this.targetHivesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.targetHivesListView_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 150;
            // 
            // keysTreeView1
            // 
            this.keysTreeView1.BackColor = System.Drawing.Color.White;
            this.keysTreeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.keysTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.keysTreeView1.FullRowSelect = true;
            this.keysTreeView1.HideSelection = false;
            this.keysTreeView1.ImageIndex = 0;
            this.keysTreeView1.Indent = 19;
            this.keysTreeView1.ItemHeight = 20;
            this.keysTreeView1.Location = new System.Drawing.Point(10, 18);
            this.keysTreeView1.MultiSelect = false;
            this.keysTreeView1.Name = "keysTreeView1";
            this.keysTreeView1.SelectedImageIndex = 0;
            this.keysTreeView1.Size = new System.Drawing.Size(199, 162);
            this.keysTreeView1.TabIndex = 0;
            // 
            // cbxSelectAllTarget
            // 
            this.cbxSelectAllTarget.BackColor = System.Drawing.Color.White;
            this.cbxSelectAllTarget.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxSelectAllTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.cbxSelectAllTarget, DevComponents.DotNetBar.eAmbientSettings.None);
            this.cbxSelectAllTarget.Location = new System.Drawing.Point(215, 186);
            this.cbxSelectAllTarget.Name = "cbxSelectAllTarget";
            this.cbxSelectAllTarget.Size = new System.Drawing.Size(151, 24);
            this.cbxSelectAllTarget.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxSelectAllTarget.TabIndex = 29;
            this.cbxSelectAllTarget.Text = "Select All";
            this.cbxSelectAllTarget.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbxSelectAllTarget_CheckedChangedEx);
            // 
            // ucAdvKeys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Name = "ucAdvKeys";
            this.Size = new System.Drawing.Size(386, 233);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label label1;
        protected CalnoRix.RegMasterUI.Controls.HivesList targetHivesListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        protected CalnoRix.RegMasterUI.Controls.KeysTreeView keysTreeView1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        protected System.Windows.Forms.Label selectedKeyLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxSelectAllTarget;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
    }
}
