namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    partial class ucFollwupRunAction
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Panel pnlActions;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucFollwupRunAction));
            this.lblLastModified = new System.Windows.Forms.Label();
            this.lblLastModifiedValue = new System.Windows.Forms.Label();
            this.cmbActionTypes = new System.Windows.Forms.ComboBox();
            this.cmbActionList = new System.Windows.Forms.ComboBox();
            this.SendOutputTxt = new System.Windows.Forms.CheckBox();
            this.lblActionType = new System.Windows.Forms.Label();
            this.lblActionTypeValue = new System.Windows.Forms.Label();
            this.SendResultsCheckBox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlError = new System.Windows.Forms.Panel();
            this.linkError = new System.Windows.Forms.LinkLabel();
            this.tbError = new System.Windows.Forms.TextBox();
            this.lblErrorIcon = new DevComponents.DotNetBar.LabelX();
            this.btnWizardAA = new DevComponents.DotNetBar.LabelX();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ucTemplateSelection = new ucTemplateComboBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            pnlActions = new System.Windows.Forms.Panel();
            pnlActions.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlError.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlActions
            // 
            pnlActions.BackColor = System.Drawing.Color.White;
            pnlActions.Controls.Add(this.lblLastModifiedValue);
            pnlActions.Controls.Add(this.lblLastModified);
            pnlActions.Controls.Add(this.cmbActionList);
            pnlActions.Controls.Add(this.cmbActionTypes);
            pnlActions.Controls.Add(this.SendResultsCheckBox);
            pnlActions.Controls.Add(this.lblActionType);
            pnlActions.Controls.Add(this.lblActionTypeValue);
            pnlActions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(pnlActions, DevComponents.DotNetBar.eAmbientSettings.None);
            pnlActions.Location = new System.Drawing.Point(0, 121);
            pnlActions.Margin = new System.Windows.Forms.Padding(0);
            pnlActions.Name = "panel1";
            pnlActions.Size = new System.Drawing.Size(348, 134);
            pnlActions.TabIndex = 0;
            // 
            // lblLastModified
            // 
            this.lblLastModified.AutoSize = true;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.lblLastModified, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblLastModified.Location = new System.Drawing.Point(20, 12);
            this.lblLastModified.Name = "lblLastModified";
            this.lblLastModified.Size = new System.Drawing.Size(86, 13);
            this.lblLastModified.TabIndex = 0;
            this.lblLastModified.Text = "Last modified by:";
            // 
            // lblLastModifiedValue
            // 
            this.lblLastModifiedValue.AutoSize = true;
            this.lblLastModifiedValue.BackColor = System.Drawing.Color.Transparent;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.lblLastModifiedValue, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblLastModifiedValue.Location = new System.Drawing.Point(109, 12);
            this.lblLastModifiedValue.Name = "lblLastModifiedValue";
            this.lblLastModifiedValue.Size = new System.Drawing.Size(0, 13);
            this.lblLastModifiedValue.TabIndex = 1;
            // 
            // cmbActionList
            // 
            this.cmbActionList.BackColor = System.Drawing.Color.White;
            this.cmbActionList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.cmbActionList, DevComponents.DotNetBar.eAmbientSettings.None);
            this.cmbActionList.FormattingEnabled = true;
            this.cmbActionList.Location = new System.Drawing.Point(112, 76);
            this.cmbActionList.Name = "cmbActionList";
            this.cmbActionList.Size = new System.Drawing.Size(207, 21);
            this.cmbActionList.Sorted = true;
            this.cmbActionList.TabIndex = 6;
            this.cmbActionList.SelectedIndexChanged += new System.EventHandler(this.OnActionSelectedIndexChanged);
            // 
            // cmbActionTypes
            // 
            this.cmbActionTypes.BackColor = System.Drawing.Color.White;
            this.cmbActionTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.cmbActionTypes, DevComponents.DotNetBar.eAmbientSettings.None);
            this.cmbActionTypes.FormattingEnabled = true;
            this.cmbActionTypes.Items.AddRange(new object[] {
            "Script Action"});
            this.cmbActionTypes.Location = new System.Drawing.Point(112, 43);
            this.cmbActionTypes.Name = "cmbActionTypes";
            this.cmbActionTypes.Size = new System.Drawing.Size(207, 21);
            this.cmbActionTypes.TabIndex = 5;
            // 
            // SendResultsCheckBox
            // 
            this.SendResultsCheckBox.AutoSize = true;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.SendResultsCheckBox, DevComponents.DotNetBar.eAmbientSettings.None);
            this.SendResultsCheckBox.Location = new System.Drawing.Point(19, 252);
            this.SendResultsCheckBox.Name = "chbSendResults";
            this.SendResultsCheckBox.Size = new System.Drawing.Size(255, 17);
            this.SendResultsCheckBox.TabIndex = 4;
            this.SendResultsCheckBox.Text = "Send script execution output to e-mail recepients";
            this.SendResultsCheckBox.UseVisualStyleBackColor = true;
            this.SendResultsCheckBox.Visible = false;
            // 
            // lblActionType
            // 
            this.lblActionType.AutoSize = true;
            this.lblActionType.BackColor = System.Drawing.Color.Transparent;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.lblActionType, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblActionType.Location = new System.Drawing.Point(20, 47);
            this.lblActionType.Name = "lblActionType";
            this.lblActionType.Size = new System.Drawing.Size(64, 13);
            this.lblActionType.TabIndex = 2;
            this.lblActionType.Text = "Action Type";
            // 
            // lblActionTypeValue
            // 
            this.lblActionTypeValue.AutoSize = true;
            this.lblActionTypeValue.BackColor = System.Drawing.Color.Transparent;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.lblActionTypeValue, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblActionTypeValue.Location = new System.Drawing.Point(20, 80);
            this.lblActionTypeValue.Name = "lblActionTypeValue";
            this.lblActionTypeValue.Size = new System.Drawing.Size(65, 13);
            this.lblActionTypeValue.TabIndex = 3;
            this.lblActionTypeValue.Text = "Script Name";
            // 
            // SendOutputTxt
            // 
            this.SendOutputTxt.AutoSize = true;
            this.SendOutputTxt.Location = new System.Drawing.Point(20, 0);
            this.SendOutputTxt.Name = "SendOutputTxt";
            this.SendOutputTxt.Size = new System.Drawing.Size(251, 17);
            this.SendOutputTxt.TabIndex = 9;
            this.SendOutputTxt.Text = "Send script execution output to e-mail recipients";
            this.SendOutputTxt.UseVisualStyleBackColor = true;
            this.SendOutputTxt.CheckedChanged += new System.EventHandler(this.chbSendResults_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(pnlActions, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnWizardAA, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.tableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(348, 310);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.pnlError);
            this.panel2.Controls.Add(this.lblErrorIcon);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.panel2, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(348, 121);
            this.panel2.TabIndex = 1;
            // 
            // pnlError
            // 
            this.pnlError.Controls.Add(this.linkError);
            this.pnlError.Controls.Add(this.tbError);
            this.pnlError.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlError.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pnlError.Location = new System.Drawing.Point(47, 0);
            this.pnlError.Name = "pnlError";
            this.pnlError.Padding = new System.Windows.Forms.Padding(5);
            this.pnlError.Size = new System.Drawing.Size(301, 121);
            this.pnlError.TabIndex = 1;
            // 
            // linkError
            // 
            this.linkError.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkError.AutoSize = true;
            this.linkError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkError.Location = new System.Drawing.Point(5, 103);
            this.linkError.Name = "linkError";
            this.linkError.Size = new System.Drawing.Size(300, 20);
            this.linkError.TabIndex = 1;
            this.linkError.TabStop = true;
            this.linkError.Text = "Click here to edit the Script Action";
            this.linkError.Visible = false;
            this.linkError.Click += new System.EventHandler(this.LinkError_Click);
            // 
            // tbError
            // 
            this.tbError.BackColor = System.Drawing.Color.White;
            this.tbError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.tbError, DevComponents.DotNetBar.eAmbientSettings.None);
            this.tbError.Location = new System.Drawing.Point(5, 5);
            this.tbError.Margin = new System.Windows.Forms.Padding(8);
            this.tbError.Multiline = true;
            this.tbError.Name = "tbError";
            this.tbError.ReadOnly = true;
            this.tbError.Size = new System.Drawing.Size(250, 107);
            this.tbError.TabIndex = 0;
            this.tbError.Text = "hygtfrhytfd";
            // 
            // lblErrorIcon
            // 
            // 
            // 
            // 
            this.lblErrorIcon.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.lblErrorIcon, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblErrorIcon.Image = global::paConsole.UI.Properties.Resources.followuprunaction_checkmark_circle;
            this.lblErrorIcon.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.lblErrorIcon.Location = new System.Drawing.Point(18, 5);
            this.lblErrorIcon.Margin = new System.Windows.Forms.Padding(0);
            this.lblErrorIcon.Name = "lblErrorIcon";
            this.lblErrorIcon.SingleLineColor = System.Drawing.Color.White;
            this.lblErrorIcon.Size = new System.Drawing.Size(32, 23);
            this.lblErrorIcon.TabIndex = 0;
            this.lblErrorIcon.Visible = false;
            // 
            // btnWizardAA
            // 
            // 
            // 
            // 
            this.btnWizardAA.BackgroundStyle.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.btnWizardAA.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.btnWizardAA.Cursor = System.Windows.Forms.Cursors.Hand;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.btnWizardAA, DevComponents.DotNetBar.eAmbientSettings.None);
            this.btnWizardAA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnWizardAA.Image = global::paConsole.UI.Properties.Resources.IconWizardAA85p;
            this.btnWizardAA.Location = new System.Drawing.Point(3, 313);
            this.btnWizardAA.Name = "labelX1";
            this.btnWizardAA.PaddingLeft = 17;
            this.btnWizardAA.SingleLineColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnWizardAA.Size = new System.Drawing.Size(325, 24);
            this.btnWizardAA.TabIndex = 3;
            this.btnWizardAA.Text = "  Run automated actions setup wizard";
            this.btnWizardAA.Click += new System.EventHandler(this.BtnWizardAA_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.ucTemplateSelection);
            this.panel3.Controls.Add(this.pictureBox2);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.SendOutputTxt);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 258);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(342, 49);
            this.panel3.TabIndex = 4;
            // 
            // ucTemplateSelection
            // 
            this.ucTemplateSelection.BackColor = System.Drawing.Color.White;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucTemplateSelection, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucTemplateSelection.Enabled = false;
            this.ucTemplateSelection.Location = new System.Drawing.Point(90, 21);
            this.ucTemplateSelection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucTemplateSelection.Name = "cbxTemplate";
            this.ucTemplateSelection.Size = new System.Drawing.Size(230, 30);
            this.ucTemplateSelection.TabIndex = 8;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox2.Location = new System.Drawing.Point(280, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(23, 24);
            this.pictureBox2.TabIndex = 57;
            this.pictureBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox2, resources.GetString("pictureBox2.ToolTip"));
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.label1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.label1.Location = new System.Drawing.Point(18, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Template:";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.groupBox1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(10);
            this.groupBox1.Size = new System.Drawing.Size(368, 374);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ucFollwupRunAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(this.groupBox1);
            this.DoubleBuffered = true;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ucFollwupRunAction";
            this.Size = new System.Drawing.Size(389, 394);
            pnlActions.ResumeLayout(false);
            pnlActions.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlError.ResumeLayout(false);
            this.pnlError.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLastModified;
        private System.Windows.Forms.Label lblLastModifiedValue;
        private System.Windows.Forms.ComboBox cmbActionTypes;
        private System.Windows.Forms.ComboBox cmbActionList;
        private System.Windows.Forms.CheckBox SendResultsCheckBox;
        private System.Windows.Forms.Label lblActionType;
        private System.Windows.Forms.Label lblActionTypeValue;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private DevComponents.DotNetBar.LabelX lblErrorIcon;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pnlError;
        private System.Windows.Forms.LinkLabel linkError;
        private System.Windows.Forms.TextBox tbError;
        private DevComponents.DotNetBar.LabelX btnWizardAA;
        private System.Windows.Forms.Panel panel3;
        private ucTemplateComboBox ucTemplateSelection;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.CheckBox SendOutputTxt;
    }
}
