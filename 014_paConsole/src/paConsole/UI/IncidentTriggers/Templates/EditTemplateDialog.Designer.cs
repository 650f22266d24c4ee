namespace paConsole.UI.IncidentTriggers.Templates
{
    partial class EditTemplateDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditTemplateDialog));
            this.styleManager1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.pnlDescription = new DevComponents.DotNetBar.PanelEx();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.nameLabel = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tempalteTypeLabel = new System.Windows.Forms.Label();
            this.TemplateTypeComboBox = new System.Windows.Forms.ComboBox();
            this.editTemplateSuperTabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.emailSuperTabControlPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucEditGeneralTemplate = new paConsole.UI.IncidentTriggers.Templates.ucEditGeneralTemplate();
            this.emailSuperTabItem = new DevComponents.DotNetBar.SuperTabItem();
            this.webHookSuperTabControlPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucEditWebHookTemplate = new paConsole.UI.IncidentTriggers.Templates.ucEditWebHookTemplate();
            this.webHookTabItem = new DevComponents.DotNetBar.SuperTabItem();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.pnlDescription.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editTemplateSuperTabControl)).BeginInit();
            this.editTemplateSuperTabControl.SuspendLayout();
            this.emailSuperTabControlPanel.SuspendLayout();
            this.webHookSuperTabControlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlDescription
            // 
            this.pnlDescription.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlDescription.CanvasColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.pnlDescription.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.pnlDescription, 4);
            this.pnlDescription.Controls.Add(this.btnOK);
            this.pnlDescription.Controls.Add(this.btnCancel);
            this.pnlDescription.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManager1.SetEnableAmbientSettings(this.pnlDescription, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlDescription.Location = new System.Drawing.Point(13, 520);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Size = new System.Drawing.Size(478, 34);
            this.pnlDescription.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDescription.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.pnlDescription.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.pnlDescription.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlDescription.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlDescription.Style.GradientAngle = 90;
            this.pnlDescription.TabIndex = 35;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new System.Drawing.Point(319, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.OnOk);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(400, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.pnlDescription, 0, 4);
            this.transparentTableLayoutPanel1.Controls.Add(this.nameLabel, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.tbName, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.tempalteTypeLabel, 0, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.TemplateTypeComboBox, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.editTemplateSuperTabControl, 0, 3);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.transparentTableLayoutPanel1.RowCount = 5;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 155F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(504, 557);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nameLabel.Location = new System.Drawing.Point(13, 0);
            this.nameLabel.Name = "label1";
            this.nameLabel.Size = new System.Drawing.Size(89, 30);
            this.nameLabel.TabIndex = 36;
            this.nameLabel.Text = "Template Name:";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbName
            // 
            this.tbName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbName.Location = new System.Drawing.Point(128, 5);
            this.tbName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(363, 20);
            this.tbName.TabIndex = 39;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.DarkGray;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.label3, 3);
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.label3.Location = new System.Drawing.Point(13, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(478, 2);
            this.label3.TabIndex = 44;
            // 
            // tempalteTypeLabel
            // 
            this.tempalteTypeLabel.AutoSize = true;
            this.tempalteTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tempalteTypeLabel.Location = new System.Drawing.Point(13, 30);
            this.tempalteTypeLabel.Name = "tempalteTypeLabel";
            this.tempalteTypeLabel.Size = new System.Drawing.Size(89, 30);
            this.tempalteTypeLabel.TabIndex = 50;
            this.tempalteTypeLabel.Text = "Template type:";
            this.tempalteTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TemplateTypeComboBox
            // 
            this.TemplateTypeComboBox.BackColor = System.Drawing.Color.White;
            this.TemplateTypeComboBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.TemplateTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TemplateTypeComboBox.FormattingEnabled = true;
            this.TemplateTypeComboBox.Location = new System.Drawing.Point(128, 33);
            this.TemplateTypeComboBox.Name = "TemplateTypeComboBox";
            this.TemplateTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.TemplateTypeComboBox.TabIndex = 51;
            this.TemplateTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.TemplateTypeComboBox_SelectedIndexChanged);
            // 
            // editTemplateSuperTabControl
            // 
            this.editTemplateSuperTabControl.BackColor = System.Drawing.Color.White;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.editTemplateSuperTabControl, 3);
            this.editTemplateSuperTabControl.ControlBox.CloseBox.Name = "";
            this.editTemplateSuperTabControl.ControlBox.MenuBox.Name = "";
            this.editTemplateSuperTabControl.ControlBox.Name = "";
            this.editTemplateSuperTabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.editTemplateSuperTabControl.ControlBox.MenuBox,
            this.editTemplateSuperTabControl.ControlBox.CloseBox});
            this.editTemplateSuperTabControl.Controls.Add(this.emailSuperTabControlPanel);
            this.editTemplateSuperTabControl.Controls.Add(this.webHookSuperTabControlPanel);
            this.editTemplateSuperTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editTemplateSuperTabControl.ForeColor = System.Drawing.Color.Black;
            this.editTemplateSuperTabControl.Location = new System.Drawing.Point(13, 65);
            this.editTemplateSuperTabControl.Name = "editTemplateSuperTabControl";
            this.editTemplateSuperTabControl.ReorderTabsEnabled = true;
            this.editTemplateSuperTabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.editTemplateSuperTabControl.SelectedTabIndex = 0;
            this.editTemplateSuperTabControl.Size = new System.Drawing.Size(478, 449);
            this.editTemplateSuperTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.editTemplateSuperTabControl.TabIndex = 52;
            this.editTemplateSuperTabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.emailSuperTabItem,
            this.webHookTabItem});
            this.editTemplateSuperTabControl.TabsVisible = false;
            this.editTemplateSuperTabControl.Text = "superTabControl1";
            // 
            // emailSuperTabControlPanel
            // 
            this.emailSuperTabControlPanel.Controls.Add(this.ucEditGeneralTemplate);
            this.emailSuperTabControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emailSuperTabControlPanel.Location = new System.Drawing.Point(0, 25);
            this.emailSuperTabControlPanel.Name = "emailSuperTabControlPanel";
            this.emailSuperTabControlPanel.Size = new System.Drawing.Size(478, 424);
            this.emailSuperTabControlPanel.TabIndex = 1;
            this.emailSuperTabControlPanel.TabItem = this.emailSuperTabItem;
            // 
            // ucEditGeneralTemplate
            // 
            this.ucEditGeneralTemplate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.ucEditGeneralTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucEditGeneralTemplate.Location = new System.Drawing.Point(0, 0);
            this.ucEditGeneralTemplate.Name = "ucEditGeneralTemplate";
            this.ucEditGeneralTemplate.Size = new System.Drawing.Size(478, 424);
            this.ucEditGeneralTemplate.TabIndex = 0;
            // 
            // emailSuperTabItem
            // 
            this.emailSuperTabItem.AttachedControl = this.emailSuperTabControlPanel;
            this.emailSuperTabItem.GlobalItem = false;
            this.emailSuperTabItem.Name = "emailSuperTabItem";
            this.emailSuperTabItem.Text = "Email";
            // 
            // webHookSuperTabControlPanel
            // 
            this.webHookSuperTabControlPanel.Controls.Add(this.ucEditWebHookTemplate);
            this.webHookSuperTabControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webHookSuperTabControlPanel.Location = new System.Drawing.Point(0, 25);
            this.webHookSuperTabControlPanel.Name = "webHookSuperTabControlPanel";
            this.webHookSuperTabControlPanel.Size = new System.Drawing.Size(478, 424);
            this.webHookSuperTabControlPanel.TabIndex = 0;
            this.webHookSuperTabControlPanel.TabItem = this.webHookTabItem;
            // 
            // ucEditWebHookTemplate
            // 
            this.ucEditWebHookTemplate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.ucEditWebHookTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucEditWebHookTemplate.Location = new System.Drawing.Point(0, 0);
            this.ucEditWebHookTemplate.Name = "ucEditWebHookTemplate";
            this.ucEditWebHookTemplate.Size = new System.Drawing.Size(478, 424);
            this.ucEditWebHookTemplate.TabIndex = 0;
            // 
            // webHookTabItem
            // 
            this.webHookTabItem.AttachedControl = this.webHookSuperTabControlPanel;
            this.webHookTabItem.GlobalItem = false;
            this.webHookTabItem.Name = "webHookTabItem";
            this.webHookTabItem.Text = "WebHook";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // EditTemplateDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(504, 557);
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.DoubleBuffered = true;
            this.styleManager1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(520, 596);
            this.Name = "EditTemplateDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Template";
            this.pnlDescription.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editTemplateSuperTabControl)).EndInit();
            this.editTemplateSuperTabControl.ResumeLayout(false);
            this.emailSuperTabControlPanel.ResumeLayout(false);
            this.webHookSuperTabControlPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox tbName;
        private DevComponents.DotNetBar.PanelEx pnlDescription;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label tempalteTypeLabel;
        private System.Windows.Forms.ComboBox TemplateTypeComboBox;
        private DevComponents.DotNetBar.SuperTabControl editTemplateSuperTabControl;
        private DevComponents.DotNetBar.SuperTabControlPanel emailSuperTabControlPanel;
        private ucEditGeneralTemplate ucEditGeneralTemplate;
        private DevComponents.DotNetBar.SuperTabItem emailSuperTabItem;
        private DevComponents.DotNetBar.SuperTabControlPanel webHookSuperTabControlPanel;
        private ucEditWebHookTemplate ucEditWebHookTemplate;
        private DevComponents.DotNetBar.SuperTabItem webHookTabItem;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManager1;
    }
}
