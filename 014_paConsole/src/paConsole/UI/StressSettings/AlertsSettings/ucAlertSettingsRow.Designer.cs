using DevComponents.DotNetBar;
namespace paConsole.UI.StressSettings.AlertsSettings
{
    partial class ucAlertSettingsRow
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
            this.lblCaption = new DevComponents.DotNetBar.LabelX();
            this.cbxMail = new System.Windows.Forms.ComboBox();
            this.numValue = new System.Windows.Forms.NumericUpDown();
            this.lblSMS = new DevComponents.DotNetBar.LabelX();
            this.cbxSMS = new System.Windows.Forms.ComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            // 
            // 
            // 
            this.lblCaption.BackgroundStyle.Class = "";
            this.lblCaption.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCaption.Location = new System.Drawing.Point(4, 4);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(42, 23);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Caption:";
            // 
            // cbxMail
            // 
            this.cbxMail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxMail.FormattingEnabled = true;
            this.cbxMail.Location = new System.Drawing.Point(192, 4);
            this.cbxMail.Name = "cbxMail";
            this.cbxMail.Size = new System.Drawing.Size(121, 21);
            this.cbxMail.TabIndex = 2;
            this.cbxMail.SelectedIndexChanged += new System.EventHandler(this.cbxMail_SelectedIndexChanged);
            // 
            // numValue
            // 
            this.numValue.Location = new System.Drawing.Point(85, 6);
            this.numValue.Name = "numValue";
            this.numValue.Size = new System.Drawing.Size(71, 20);
            this.numValue.TabIndex = 3;
            this.numValue.ValueChanged += new System.EventHandler(this.numValue_ValueChanged);
            // 
            // lblSMS
            // 
            // 
            // 
            // 
            this.lblSMS.BackgroundStyle.Class = "";
            this.lblSMS.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSMS.Location = new System.Drawing.Point(319, 2);
            this.lblSMS.Name = "lblSMS";
            this.lblSMS.Size = new System.Drawing.Size(28, 23);
            this.lblSMS.TabIndex = 4;
            this.lblSMS.Text = "SMS";
            // 
            // cbxSMS
            // 
            this.cbxSMS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSMS.FormattingEnabled = true;
            this.cbxSMS.Location = new System.Drawing.Point(353, 3);
            this.cbxSMS.Name = "cbxSMS";
            this.cbxSMS.Size = new System.Drawing.Size(121, 21);
            this.cbxSMS.TabIndex = 5;
            this.cbxSMS.SelectedIndexChanged += new System.EventHandler(this.cbxSMS_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.e_mail;
            this.pictureBox1.ImageLocation = "";
            this.pictureBox1.Location = new System.Drawing.Point(162, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.LargerOREqual;
            this.pictureBox2.ImageLocation = "";
            this.pictureBox2.Location = new System.Drawing.Point(52, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(27, 24);
            this.pictureBox2.TabIndex = 7;
            this.pictureBox2.TabStop = false;
            // 
            // ucAlertSettingsRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cbxSMS);
            this.Controls.Add(this.lblSMS);
            this.Controls.Add(this.numValue);
            this.Controls.Add(this.cbxMail);
            this.Controls.Add(this.lblCaption);
            this.Name = "ucAlertSettingsRow";
            this.Size = new System.Drawing.Size(479, 28);
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private LabelX lblCaption;
        private System.Windows.Forms.ComboBox cbxMail;
        private System.Windows.Forms.NumericUpDown numValue;
        private LabelX lblSMS;
        private System.Windows.Forms.ComboBox cbxSMS;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
    }
}
