using Be.Windows.Forms;
using paConsole.UI.ActionsUIComponents.Regsitry;

namespace paConsole.UI.ActionsUIComponents
{
    partial class ucRegCreateValue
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
            this.lblValueName = new System.Windows.Forms.Label();
            this.lblKeyPath = new System.Windows.Forms.Label();
            this.lblValueData = new System.Windows.Forms.Label();
            this.valueTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.hexBox = new Be.Windows.Forms.HexBox();
            this.multiLineText = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.decimalRadioBtn = new System.Windows.Forms.RadioButton();
            this.hexRadioBtn = new System.Windows.Forms.RadioButton();
            this.valueData = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ucSelectValue = new paConsole.UI.ActionsUIComponents.Regsitry.ucSelectValue();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblValueName
            // 
            this.lblValueName.AutoSize = true;
            this.lblValueName.Location = new System.Drawing.Point(6, 41);
            this.lblValueName.Name = "label3";
            this.lblValueName.Size = new System.Drawing.Size(66, 13);
            this.lblValueName.TabIndex = 35;
            this.lblValueName.Text = "Value name:";
            // 
            // lblKeyPath
            // 
            this.lblKeyPath.AutoSize = true;
            this.lblKeyPath.Location = new System.Drawing.Point(6, 15);
            this.lblKeyPath.Name = "label2";
            this.lblKeyPath.Size = new System.Drawing.Size(28, 13);
            this.lblKeyPath.TabIndex = 33;
            this.lblKeyPath.Text = "Key:";
            // 
            // lblValueData
            // 
            this.lblValueData.AutoSize = true;
            this.lblValueData.Location = new System.Drawing.Point(6, 101);
            this.lblValueData.Name = "label4";
            this.lblValueData.Size = new System.Drawing.Size(61, 13);
            this.lblValueData.TabIndex = 40;
            this.lblValueData.Text = "Value data:";
            // 
            // valueTypeComboBox
            // 
            this.valueTypeComboBox.FormattingEnabled = true;
            this.valueTypeComboBox.Items.AddRange(new object[] {
            "REG_BINARY",
            "REG_DWORD",
            "REG_EXPAND_SZ",
            "REG_MULTI_SZ",
            "REG_QWORD",
            "REG_SZ"});
            this.valueTypeComboBox.Location = new System.Drawing.Point(78, 68);
            this.valueTypeComboBox.Name = "valueTypeComboBox";
            this.valueTypeComboBox.Size = new System.Drawing.Size(312, 21);
            this.valueTypeComboBox.TabIndex = 2;
            this.valueTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.valueTypeComboBox_SelectedIndexChanged);
            this.valueTypeComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.valueTypeComboBox_Validating);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 71);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 13);
            this.label5.TabIndex = 42;
            this.label5.Text = "Value Type:";
            // 
            // hexBox
            // 
            this.hexBox.BytesPerLine = 8;
            this.hexBox.Enabled = false;
            this.hexBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hexBox.LineInfoForeColor = System.Drawing.Color.Empty;
            this.hexBox.LineInfoVisible = true;
            this.hexBox.Location = new System.Drawing.Point(78, 101);
            this.hexBox.Name = "hexBox1";
            this.hexBox.ShadowSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(60)))), ((int)(((byte)(188)))), ((int)(((byte)(255)))));
            this.hexBox.Size = new System.Drawing.Size(312, 134);
            this.hexBox.StringViewVisible = true;
            this.hexBox.TabIndex = 43;
            this.hexBox.UseFixedBytesPerLine = true;
            this.hexBox.Visible = false;
            this.hexBox.VScrollBarVisible = true;
            // 
            // multiLineText
            // 
            this.multiLineText.Enabled = false;
            this.multiLineText.Location = new System.Drawing.Point(78, 98);
            this.multiLineText.Multiline = true;
            this.multiLineText.Name = "multiLineText";
            this.multiLineText.Size = new System.Drawing.Size(312, 134);
            this.multiLineText.TabIndex = 4;
            this.multiLineText.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.decimalRadioBtn);
            this.groupBox1.Controls.Add(this.hexRadioBtn);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(293, 124);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(97, 61);
            this.groupBox1.TabIndex = 45;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Base";
            this.groupBox1.Visible = false;
            // 
            // decimalRadioBtn
            // 
            this.decimalRadioBtn.AutoSize = true;
            this.decimalRadioBtn.Location = new System.Drawing.Point(7, 38);
            this.decimalRadioBtn.Name = "decimalRadioBtn";
            this.decimalRadioBtn.Size = new System.Drawing.Size(63, 17);
            this.decimalRadioBtn.TabIndex = 1;
            this.decimalRadioBtn.Text = "Decimal";
            this.decimalRadioBtn.UseVisualStyleBackColor = true;
            this.decimalRadioBtn.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // hexRadioBtn
            // 
            this.hexRadioBtn.AutoSize = true;
            this.hexRadioBtn.Checked = true;
            this.hexRadioBtn.Location = new System.Drawing.Point(7, 17);
            this.hexRadioBtn.Name = "hexRadioBtn";
            this.hexRadioBtn.Size = new System.Drawing.Size(86, 17);
            this.hexRadioBtn.TabIndex = 0;
            this.hexRadioBtn.TabStop = true;
            this.hexRadioBtn.Text = "Hexadecimal";
            this.hexRadioBtn.UseVisualStyleBackColor = true;
            this.hexRadioBtn.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // valueData
            // 
            this.valueData.Location = new System.Drawing.Point(78, 98);
            this.valueData.Name = "valueData";
            this.valueData.Size = new System.Drawing.Size(312, 20);
            this.valueData.TabIndex = 3;
            this.valueData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            this.valueData.Validating += new System.ComponentModel.CancelEventHandler(this.valueData_Validating);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ucSelectValue
            // 
            this.ucSelectValue.IsMachine = false;
            this.ucSelectValue.Location = new System.Drawing.Point(78, 15);
            this.ucSelectValue.Name = "ucSelectValue1";
            this.ucSelectValue.Size = new System.Drawing.Size(359, 50);
            this.ucSelectValue.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucSelectValue);
            this.Controls.Add(this.valueData);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.multiLineText);
            this.Controls.Add(this.hexBox);
            this.Controls.Add(this.valueTypeComboBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblValueData);
            this.Controls.Add(this.lblValueName);
            this.Controls.Add(this.lblKeyPath);
            this.Name = "ucRegCreateValue";
            this.Size = new System.Drawing.Size(437, 248);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblValueName;
        private System.Windows.Forms.Label lblKeyPath;
        private System.Windows.Forms.Label lblValueData;
        private System.Windows.Forms.ComboBox valueTypeComboBox;
        private System.Windows.Forms.Label label5;
        private HexBox hexBox;
        private System.Windows.Forms.TextBox multiLineText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton decimalRadioBtn;
        private System.Windows.Forms.RadioButton hexRadioBtn;
        private System.Windows.Forms.TextBox valueData;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private ucSelectValue ucSelectValue;
    }
}
