namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    partial class SBAArgumentsSettingsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SBAArgumentsSettingsControl));
            this.gridArguments = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colArgNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RecordType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDefaultValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValidationString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEdit = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.colDelete = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnPreview = new DevComponents.DotNetBar.ButtonX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnUp = new DevComponents.DotNetBar.ButtonX();
            this.btnDown = new DevComponents.DotNetBar.ButtonX();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonXColumn1 = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.dataGridViewButtonXColumn2 = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridArguments)).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridArguments
            // 
            this.gridArguments.AllowUserToAddRows = false;
            this.gridArguments.AllowUserToDeleteRows = false;
            this.gridArguments.AllowUserToResizeRows = false;
            this.gridArguments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridArguments.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridArguments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridArguments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridArguments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colArgNumber,
            this.RecordType,
            this.colCaption,
            this.colDefaultValue,
            this.colValidationString,
            this.colEdit,
            this.colDelete});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.LightSkyBlue;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridArguments.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridArguments.EnableHeadersVisualStyles = false;
            this.gridArguments.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.gridArguments.Location = new System.Drawing.Point(12, 48);
            this.gridArguments.Name = "gridArguments";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridArguments.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridArguments.RowHeadersVisible = false;
            this.gridArguments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridArguments.Size = new System.Drawing.Size(649, 214);
            this.gridArguments.TabIndex = 0;
            this.gridArguments.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridArguments_CellContentClick);
            this.gridArguments.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridArguments_CellDoubleClick);
            this.gridArguments.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gridArguments_CellFormatting);
            this.gridArguments.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.gridArguments_CellPainting);
            // 
            // colArgNumber
            // 
            this.colArgNumber.DataPropertyName = "ArgNumber";
            this.colArgNumber.HeaderText = "Parameter";
            this.colArgNumber.MinimumWidth = 35;
            this.colArgNumber.Name = "colArgNumber";
            this.colArgNumber.ReadOnly = true;
            this.colArgNumber.Width = 60;
            // 
            // RecordType
            // 
            this.RecordType.DataPropertyName = "RecordType";
            this.RecordType.HeaderText = "Record Type";
            this.RecordType.Name = "RecordType";
            // 
            // colCaption
            // 
            this.colCaption.DataPropertyName = "Caption";
            this.colCaption.HeaderText = "Caption";
            this.colCaption.Name = "colCaption";
            this.colCaption.ReadOnly = true;
            this.colCaption.Width = 180;
            // 
            // colDefaultValue
            // 
            this.colDefaultValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDefaultValue.DataPropertyName = "DefaultValue";
            this.colDefaultValue.FillWeight = 26.75277F;
            this.colDefaultValue.HeaderText = "Default";
            this.colDefaultValue.MinimumWidth = 100;
            this.colDefaultValue.Name = "colDefaultValue";
            this.colDefaultValue.ReadOnly = true;
            // 
            // colValidationString
            // 
            this.colValidationString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValidationString.DataPropertyName = "InputValidation";
            this.colValidationString.FillWeight = 73.24723F;
            this.colValidationString.HeaderText = "Input Validation";
            this.colValidationString.MinimumWidth = 100;
            this.colValidationString.Name = "colValidationString";
            this.colValidationString.ReadOnly = true;
            // 
            // colEdit
            // 
            this.colEdit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colEdit.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.colEdit.HeaderText = "";
            this.colEdit.Image = ((System.Drawing.Image)(resources.GetObject("colEdit.Image")));
            this.colEdit.Name = "colEdit";
            this.colEdit.ReadOnly = true;
            this.colEdit.Text = null;
            this.colEdit.Width = 20;
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colDelete.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.colDelete.HeaderText = "";
            this.colDelete.Image = ((System.Drawing.Image)(resources.GetObject("colDelete.Image")));
            this.colDelete.Name = "colDelete";
            this.colDelete.ReadOnly = true;
            this.colDelete.Text = null;
            this.colDelete.Width = 20;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnPreview, 3, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAdd, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 1, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(668, 30);
            this.transparentTableLayoutPanel1.TabIndex = 1;
            // 
            // btnPreview
            // 
            this.btnPreview.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnPreview.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.btnPreview.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPreview.Location = new System.Drawing.Point(504, 6);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(115, 18);
            this.btnPreview.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnPreview.TabIndex = 3;
            this.btnPreview.Text = "&Preview";
            this.btnPreview.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnPreview.TextColor = System.Drawing.Color.Black;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAdd.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAdd.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAdd.Location = new System.Drawing.Point(6, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(154, 18);
            this.btnAdd.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add Argument...";
            this.btnAdd.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAdd.TextColor = System.Drawing.Color.Black;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(286, 6);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(114, 18);
            this.btnRemove.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Tooltip = "Remove this credentials set from the Credentials Store";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(166, 6);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(114, 18);
            this.btnChange.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit...";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Tooltip = "Edit this credentials set";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.ColorTable = (DevComponents.DotNetBar.eButtonColor)3;
            this.btnUp.Image = global::paConsole.UI.Properties.Resources.editor_show_less_16x16;
            this.btnUp.Location = new System.Drawing.Point(666, 107);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(23, 27);
            this.btnUp.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnUp.TabIndex = 2;
            this.btnUp.Tooltip = "Move Up";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.ColorTable = (DevComponents.DotNetBar.eButtonColor)3;
            this.btnDown.Image = global::paConsole.UI.Properties.Resources.editor_show_more_16x16;
            this.btnDown.Location = new System.Drawing.Point(666, 138);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(23, 27);
            this.btnDown.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.btnDown.TabIndex = 3;
            this.btnDown.Tooltip = "Move Down";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ArgNumber";
            this.dataGridViewTextBoxColumn1.HeaderText = "#";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 35;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 39;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Caption";
            this.dataGridViewTextBoxColumn2.HeaderText = "Caption";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 180;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "DefaultValue";
            this.dataGridViewTextBoxColumn3.FillWeight = 26.75277F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Deafult Value";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 100;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "ValidationString";
            this.dataGridViewTextBoxColumn4.FillWeight = 73.24723F;
            this.dataGridViewTextBoxColumn4.HeaderText = "Input Validation";
            this.dataGridViewTextBoxColumn4.MinimumWidth = 100;
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewButtonXColumn1
            // 
            this.dataGridViewButtonXColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewButtonXColumn1.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.dataGridViewButtonXColumn1.HeaderText = "";
            this.dataGridViewButtonXColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewButtonXColumn1.Image")));
            this.dataGridViewButtonXColumn1.Name = "dataGridViewButtonXColumn1";
            this.dataGridViewButtonXColumn1.ReadOnly = true;
            this.dataGridViewButtonXColumn1.Text = null;
            this.dataGridViewButtonXColumn1.Width = 20;
            // 
            // dataGridViewButtonXColumn2
            // 
            this.dataGridViewButtonXColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewButtonXColumn2.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.dataGridViewButtonXColumn2.HeaderText = "";
            this.dataGridViewButtonXColumn2.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewButtonXColumn2.Image")));
            this.dataGridViewButtonXColumn2.Name = "dataGridViewButtonXColumn2";
            this.dataGridViewButtonXColumn2.ReadOnly = true;
            this.dataGridViewButtonXColumn2.Text = null;
            this.dataGridViewButtonXColumn2.Width = 20;
            // 
            // SBAArgumentsSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Controls.Add(this.gridArguments);
            this.Name = "SBAArgumentsSettingsControl";
            this.Size = new System.Drawing.Size(693, 277);
            ((System.ComponentModel.ISupportInitialize)(this.gridArguments)).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.DataGridViewX gridArguments;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX btnAdd;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private DevComponents.DotNetBar.ButtonX btnPreview;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn dataGridViewButtonXColumn1;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn dataGridViewButtonXColumn2;
        private DevComponents.DotNetBar.ButtonX btnUp;
        private DevComponents.DotNetBar.ButtonX btnDown;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn colArgNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecordType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCaption;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDefaultValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValidationString;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn colEdit;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn colDelete;
    }
}
