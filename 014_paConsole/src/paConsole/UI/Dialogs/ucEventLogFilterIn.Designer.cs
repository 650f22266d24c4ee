namespace paConsole.UI.Dialogs
{
    partial class ucEventLogFilterIn
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucEventLogFilterIn));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.transparentTableLayoutPanel2 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnDel = new DevComponents.DotNetBar.ButtonX();
            this.dgvRulesList = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.styleManager1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout(); 
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.transparentTableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRulesList)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManager1.SetEnableAmbientSettings(this.panelEx1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(627, 410);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.transparentTableLayoutPanel1.ColumnCount = 7;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.transparentTableLayoutPanel1.Controls.Add(this.transparentTableLayoutPanel2, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.dgvRulesList, 1, 1);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManager1.SetEnableAmbientSettings(this.transparentTableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 5;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(627, 410);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel2
            // 
            this.transparentTableLayoutPanel2.BackColor = System.Drawing.Color.White;
            this.transparentTableLayoutPanel2.ColumnCount = 5;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.transparentTableLayoutPanel2, 5);
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 118F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 113F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 144F));
            this.transparentTableLayoutPanel2.Controls.Add(this.btnAdd, 0, 0);
            this.transparentTableLayoutPanel2.Controls.Add(this.btnChange, 1, 0);
            this.transparentTableLayoutPanel2.Controls.Add(this.btnDel, 2, 0);
            this.styleManager1.SetEnableAmbientSettings(this.transparentTableLayoutPanel2, DevComponents.DotNetBar.eAmbientSettings.None);
            this.transparentTableLayoutPanel2.Location = new System.Drawing.Point(23, 3);
            this.transparentTableLayoutPanel2.Name = "transparentTableLayoutPanel2";
            this.transparentTableLayoutPanel2.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel2.RowCount = 1;
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel2.Size = new System.Drawing.Size(579, 27);
            this.transparentTableLayoutPanel2.TabIndex = 18;
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAdd.FocusCuesEnabled = false;
            this.btnAdd.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAdd.Location = new System.Drawing.Point(6, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(104, 15);
            this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.btnAdd.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAdd.TextColor = System.Drawing.Color.Black;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.FocusCuesEnabled = false;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(116, 6);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(104, 15);
            this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit...";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnDel
            // 
            this.btnDel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDel.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnDel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDel.FocusCuesEnabled = false;
            this.btnDel.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnDel.Location = new System.Drawing.Point(226, 6);
            this.btnDel.Name = "buttonX1";
            this.btnDel.Size = new System.Drawing.Size(112, 15);
            this.btnDel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnDel.TabIndex = 3;
            this.btnDel.Text = "&Remove";
            this.btnDel.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnDel.TextColor = System.Drawing.Color.Black;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // dgvRulesList
            // 
            this.dgvRulesList.AllowUserToAddRows = false;
            this.dgvRulesList.AllowUserToDeleteRows = false;
            this.dgvRulesList.AllowUserToOrderColumns = true;
            this.dgvRulesList.AllowUserToResizeRows = false;
            this.dgvRulesList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRulesList.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvRulesList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvRulesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.dgvRulesList, 5);
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvRulesList.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvRulesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRulesList.EnableHeadersVisualStyles = false;
            this.dgvRulesList.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(156)))), ((int)(((byte)(158)))));
            this.dgvRulesList.Location = new System.Drawing.Point(23, 36);
            this.dgvRulesList.Name = "dgvRulesList";
            this.dgvRulesList.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvRulesList.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvRulesList.RowHeadersVisible = false;
            this.transparentTableLayoutPanel1.SetRowSpan(this.dgvRulesList, 3);
            this.dgvRulesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRulesList.Size = new System.Drawing.Size(579, 361);
            this.dgvRulesList.TabIndex = 9;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "COMCTL32_20480.ico");
            this.imageList1.Images.SetKeyName(1, "COMCTL32_20482.ico");
            this.imageList1.Images.SetKeyName(2, "WININET_32546.ico");
            // 
            // ucEventLogFilterIn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelEx1);
            this.styleManager1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "ucEventLogFilterIn";
            this.Size = new System.Drawing.Size(627, 410);
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRulesList)).EndInit();
            this.ResumeLayout(false);

        }
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel2;
        private DevComponents.DotNetBar.Controls.DataGridViewX dgvRulesList;
        private DevComponents.DotNetBar.ButtonX btnAdd;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private DevComponents.DotNetBar.ButtonX btnDel;
        private System.Windows.Forms.ImageList imageList1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManager1;
        #endregion
    }
}
