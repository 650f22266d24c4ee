namespace CalnoRix.FileMasterUI.AddInstanceWizard
{
    partial class ucAddComputerInstance
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAddComputerInstance));
            this.addMachineBtn = new System.Windows.Forms.Button();
            this.machinesList = new System.Windows.Forms.ListView();
            this.Machine = new System.Windows.Forms.ColumnHeader();
            this.removeMachineBtn = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.removeAllMachineBtn = new System.Windows.Forms.Button();
            this.addAllMachineBtn = new System.Windows.Forms.Button();
            this.selectedMachinesList = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // addMachineBtn
            // 
            this.addMachineBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addMachineBtn.Location = new System.Drawing.Point(223, 44);
            this.addMachineBtn.Name = "addMachineBtn";
            this.addMachineBtn.Size = new System.Drawing.Size(79, 24);
            this.addMachineBtn.TabIndex = 13;
            this.addMachineBtn.Text = "Add >";
            this.addMachineBtn.UseVisualStyleBackColor = true;
            this.addMachineBtn.Click += new System.EventHandler(this.addMachineBtn_Click);
            // 
            // machinesList
            // 
            this.machinesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Machine});
            this.machinesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.machinesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.machinesList.Location = new System.Drawing.Point(13, 13);
            this.machinesList.Name = "machinesList";
            this.transparentTableLayoutPanel1.SetRowSpan(this.machinesList, 7);
            this.machinesList.Size = new System.Drawing.Size(204, 219);
            this.machinesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.machinesList.TabIndex = 12;
            this.machinesList.UseCompatibleStateImageBehavior = false;
            this.machinesList.View = System.Windows.Forms.View.Details;
            // 
            // Machine
            // 
            this.Machine.Text = "Name";
            this.Machine.Width = 190;
            // 
            // removeMachineBtn
            // 
            this.removeMachineBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.removeMachineBtn.Location = new System.Drawing.Point(223, 140);
            this.removeMachineBtn.Name = "removeMachineBtn";
            this.removeMachineBtn.Size = new System.Drawing.Size(79, 24);
            this.removeMachineBtn.TabIndex = 14;
            this.removeMachineBtn.Text = "< Remove";
            this.removeMachineBtn.UseVisualStyleBackColor = true;
            this.removeMachineBtn.Click += new System.EventHandler(this.removeMachineBtn_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 190;
            // 
            // removeAllMachineBtn
            // 
            this.removeAllMachineBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.removeAllMachineBtn.Location = new System.Drawing.Point(223, 170);
            this.removeAllMachineBtn.Name = "removeAllMachineBtn";
            this.removeAllMachineBtn.Size = new System.Drawing.Size(79, 24);
            this.removeAllMachineBtn.TabIndex = 17;
            this.removeAllMachineBtn.Text = "< Remove All";
            this.removeAllMachineBtn.UseVisualStyleBackColor = true;
            this.removeAllMachineBtn.Click += new System.EventHandler(this.removeAllMachineBtn_Click);
            // 
            // addAllMachineBtn
            // 
            this.addAllMachineBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addAllMachineBtn.Location = new System.Drawing.Point(223, 74);
            this.addAllMachineBtn.Name = "addAllMachineBtn";
            this.addAllMachineBtn.Size = new System.Drawing.Size(79, 24);
            this.addAllMachineBtn.TabIndex = 16;
            this.addAllMachineBtn.Text = "Add All >";
            this.addAllMachineBtn.UseVisualStyleBackColor = true;
            this.addAllMachineBtn.Click += new System.EventHandler(this.addAllMachineBtn_Click);
            // 
            // selectedMachinesList
            // 
            this.selectedMachinesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.selectedMachinesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedMachinesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.selectedMachinesList.Location = new System.Drawing.Point(308, 13);
            this.selectedMachinesList.Name = "selectedMachinesList";
            this.transparentTableLayoutPanel1.SetRowSpan(this.selectedMachinesList, 7);
            this.selectedMachinesList.Size = new System.Drawing.Size(204, 219);
            this.selectedMachinesList.TabIndex = 15;
            this.selectedMachinesList.UseCompatibleStateImageBehavior = false;
            this.selectedMachinesList.View = System.Windows.Forms.View.Details;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "machine");
            this.imageList.Images.SetKeyName(1, "folder");
            this.imageList.Images.SetKeyName(2, "descriptor");
            this.imageList.Images.SetKeyName(3, "machine_testing");
            this.imageList.Images.SetKeyName(4, "error");
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.Controls.Add(this.machinesList, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.removeAllMachineBtn, 2, 6);
            this.transparentTableLayoutPanel1.Controls.Add(this.removeMachineBtn, 2, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.addMachineBtn, 2, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.selectedMachinesList, 3, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.addAllMachineBtn, 2, 3);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 8;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(526, 235);
            this.transparentTableLayoutPanel1.TabIndex = 18;
            // 
            // ucAddComputerInstance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Name = "ucAddComputerInstance";
            this.Size = new System.Drawing.Size(526, 235);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button addMachineBtn;
        private System.Windows.Forms.ListView machinesList;
        private System.Windows.Forms.ColumnHeader Machine;
        private System.Windows.Forms.Button removeMachineBtn;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button removeAllMachineBtn;
        private System.Windows.Forms.Button addAllMachineBtn;
        private System.Windows.Forms.ListView selectedMachinesList;
        private System.Windows.Forms.ImageList imageList;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
    }
}
