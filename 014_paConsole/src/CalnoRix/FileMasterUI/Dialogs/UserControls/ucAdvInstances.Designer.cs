namespace CalnoRix.FileMasterUI.Dialogs.UserControls {
    partial class ucAdvInstances {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            label3 = new DevComponents.DotNetBar.LabelX();
            instancesListView1 = new CalnoRix.FileMasterUI.Controls.FileSystemInstancesList();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            errPRV = new System.Windows.Forms.ErrorProvider(components);
            cbxSelectAll = new DevComponents.DotNetBar.Controls.CheckBoxX();
            ((System.ComponentModel.ISupportInitialize)errPRV).BeginInit();
            SuspendLayout();
            label3.AutoSize = true;
            label3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            label3.Location = new System.Drawing.Point(10, 4);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(53, 15);
            label3.TabIndex = 28;
            label3.Text = "Instances:";
            instancesListView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            instancesListView1.BackColor = System.Drawing.Color.White;
            instancesListView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            instancesListView1.CheckBoxes = true;
            instancesListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader2 });
            instancesListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            instancesListView1.Location = new System.Drawing.Point(10, 25);
            instancesListView1.Name = "instancesListView1";
            instancesListView1.Size = new System.Drawing.Size(402, 173);
            instancesListView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            instancesListView1.TabIndex = 0;
            instancesListView1.UseCompatibleStateImageBehavior = false;
            instancesListView1.View = System.Windows.Forms.View.Details;
            instancesListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(instancesListView1_ItemChecked);
            columnHeader2.Text = "";
            columnHeader2.Width = 150;
            errPRV.ContainerControl = this;
            cbxSelectAll.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            cbxSelectAll.Location = new System.Drawing.Point(10, 198);
            cbxSelectAll.Name = "cbxSelectAll";
            cbxSelectAll.Size = new System.Drawing.Size(100, 23);
            cbxSelectAll.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            cbxSelectAll.TabIndex = 29;
            cbxSelectAll.Text = "Select All";
            cbxSelectAll.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(cbxSelectAll_CheckedChangedEx);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(cbxSelectAll);
            Controls.Add(label3);
            Controls.Add(instancesListView1);
            Name = "ucAdvInstances";
            Size = new System.Drawing.Size(422, 224);
            ((System.ComponentModel.ISupportInitialize)errPRV).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        protected DevComponents.DotNetBar.LabelX label3;
        protected Controls.FileSystemInstancesList instancesListView1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ErrorProvider errPRV;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxSelectAll;
    }
}
