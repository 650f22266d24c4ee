using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    partial class ucRenameValue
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
            this.selectedValue = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label4 = new System.Windows.Forms.Label();
            this.selectedSubKey = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label2 = new System.Windows.Forms.Label();
            this.newValueName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // selectedValue
            // 
            this.selectedValue.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.selectedValue.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedValue.DisabledBackColor = System.Drawing.Color.White;
            this.selectedValue.Enabled = false;
            this.selectedValue.ForeColor = System.Drawing.Color.Black;
            this.selectedValue.Location = new System.Drawing.Point(111, 35);
            this.selectedValue.Name = "selectedValue";
            this.selectedValue.Size = new System.Drawing.Size(307, 20);
            this.selectedValue.TabIndex = 38;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 37;
            this.label4.Text = "Selected Value:";
            // 
            // selectedSubKey
            // 
            this.selectedSubKey.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.selectedSubKey.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.selectedSubKey.DisabledBackColor = System.Drawing.Color.White;
            this.selectedSubKey.Enabled = false;
            this.selectedSubKey.ForeColor = System.Drawing.Color.Black;
            this.selectedSubKey.Location = new System.Drawing.Point(111, 9);
            this.selectedSubKey.Name = "selectedSubKey";
            this.selectedSubKey.Size = new System.Drawing.Size(307, 20);
            this.selectedSubKey.TabIndex = 36;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = "Selected Sub Key:";
            // 
            // newValueName
            // 
            this.newValueName.Location = new System.Drawing.Point(111, 61);
            this.newValueName.Name = "newValueName";
            this.newValueName.Size = new System.Drawing.Size(307, 20);
            this.newValueName.TabIndex = 39;
            this.newValueName.TextChanged += new System.EventHandler(this.newValueName_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 64);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 40;
            this.label5.Text = "New Name:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ucRenameValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.newValueName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.selectedValue);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.selectedSubKey);
            this.Controls.Add(this.label2);
            this.Name = "ucRenameValue";
            this.Size = new System.Drawing.Size(438, 88);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private string caption;
        private string newName  ;
        private ucAdvValues advancedValuesUC = null;

        protected DevComponents.DotNetBar.Controls.TextBoxX selectedValue;
        protected System.Windows.Forms.Label label4;
        protected DevComponents.DotNetBar.Controls.TextBoxX selectedSubKey;
        protected System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox newValueName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ErrorProvider errorProvider1;

    }
}
