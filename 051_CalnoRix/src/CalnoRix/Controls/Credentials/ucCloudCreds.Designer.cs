namespace CalnoRix.Controls.Credentials
{
    partial class ucCloudCreds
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
            this.components = new System.ComponentModel.Container();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.validator1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblCredentialType = new DevComponents.DotNetBar.LabelX();
            this.cbCredentialType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.accessKeyLabel = new DevComponents.DotNetBar.LabelX();
            this.AccessKeyTextbox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.SecretKeyTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnPassword = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(11, 28);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(75, 19);
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "Secret Key:";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(11, 53);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(75, 19);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Friendly Name:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // validator1
            // 
            this.validator1.ContainerControl = this;
            this.validator1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 182F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.Controls.Add(this.lblCredentialType, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.cbCredentialType, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.accessKeyLabel, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.AccessKeyTextbox, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX3, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.splitContainer1, 2, 2);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(820, 129);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // lblCredentialType
            // 
            this.lblCredentialType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCredentialType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCredentialType.Location = new System.Drawing.Point(16, 5);
            this.lblCredentialType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lblCredentialType.Name = "lblCredentialType";
            this.lblCredentialType.Size = new System.Drawing.Size(174, 30);
            this.lblCredentialType.TabIndex = 8;
            this.lblCredentialType.Text = "Credential Type:";
            // 
            // cbCredentialType
            // 
            this.cbCredentialType.DisplayMember = "Text";
            this.cbCredentialType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbCredentialType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCredentialType.FormattingEnabled = true;
            this.cbCredentialType.ItemHeight = 20;
            this.cbCredentialType.Location = new System.Drawing.Point(198, 5);
            this.cbCredentialType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbCredentialType.Name = "cbCredentialType";
            this.cbCredentialType.Size = new System.Drawing.Size(616, 26);
            this.cbCredentialType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbCredentialType.TabIndex = 9;
            this.cbCredentialType.SelectedIndexChanged += new System.EventHandler(this.cbCredentialType_SelectedIndexChanged);
            // 
            // accessKeyLabel
            // 
            this.accessKeyLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.accessKeyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accessKeyLabel.Location = new System.Drawing.Point(16, 45);
            this.accessKeyLabel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.accessKeyLabel.Name = "accessKeyLabel";
            this.accessKeyLabel.Size = new System.Drawing.Size(174, 30);
            this.accessKeyLabel.TabIndex = 0;
            this.accessKeyLabel.Text = "Access Key / Client ID:";
            // 
            // AccessKeyTextbox
            // 
            this.AccessKeyTextbox.BackColor = System.Drawing.Color.White;
            this.AccessKeyTextbox.Border.Class = "TextBoxBorder";
            this.AccessKeyTextbox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.AccessKeyTextbox.DisabledBackColor = System.Drawing.Color.White;
            this.AccessKeyTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AccessKeyTextbox.ForeColor = System.Drawing.Color.Black;
            this.AccessKeyTextbox.Location = new System.Drawing.Point(198, 45);
            this.AccessKeyTextbox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.AccessKeyTextbox.Name = "AccessKeyTextbox";
            this.AccessKeyTextbox.PreventEnterBeep = true;
            this.AccessKeyTextbox.Size = new System.Drawing.Size(616, 26);
            this.AccessKeyTextbox.TabIndex = 3;
            this.AccessKeyTextbox.TextChanged += new System.EventHandler(this.AccessKeyTextbox_TextChanged);
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX3.Location = new System.Drawing.Point(16, 85);
            this.labelX3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(174, 30);
            this.labelX3.TabIndex = 6;
            this.labelX3.Text = "Secret Key:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(198, 85);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.SecretKeyTextBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnPassword);
            this.splitContainer1.Size = new System.Drawing.Size(616, 30);
            this.splitContainer1.SplitterDistance = 202;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 7;
            // 
            // SecretKeyTextBox
            // 
            this.SecretKeyTextBox.BackColor = System.Drawing.Color.White;
            this.SecretKeyTextBox.Border.Class = "TextBoxBorder";
            this.SecretKeyTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.SecretKeyTextBox.DisabledBackColor = System.Drawing.Color.White;
            this.SecretKeyTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SecretKeyTextBox.ForeColor = System.Drawing.Color.Black;
            this.SecretKeyTextBox.Location = new System.Drawing.Point(0, 0);
            this.SecretKeyTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SecretKeyTextBox.Name = "SecretKeyTextBox";
            this.SecretKeyTextBox.PasswordChar = '*';
            this.SecretKeyTextBox.PreventEnterBeep = true;
            this.SecretKeyTextBox.Size = new System.Drawing.Size(202, 26);
            this.SecretKeyTextBox.TabIndex = 0;
            // 
            // btnPassword
            // 
            this.btnPassword.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPassword.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPassword.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnPassword.Location = new System.Drawing.Point(0, 0);
            this.btnPassword.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnPassword.Name = "btnPassword";
            this.btnPassword.Size = new System.Drawing.Size(176, 30);
            this.btnPassword.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPassword.TabIndex = 0;
            this.btnPassword.Text = "Update password";
            this.btnPassword.Click += new System.EventHandler(this.btnPassword_Click);
            // 
            // ucCloudCreds
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucCloudCreds";
            this.Size = new System.Drawing.Size(820, 129);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblCredentialType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbCredentialType;
        private DevComponents.DotNetBar.LabelX accessKeyLabel;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.TextBoxX AccessKeyTextbox;
        private DevComponents.DotNetBar.LabelX labelX3;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private DevComponents.DotNetBar.Validator.Highlighter validator1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevComponents.DotNetBar.Controls.TextBoxX SecretKeyTextBox;
        private DevComponents.DotNetBar.ButtonX btnPassword;
    }
}
