namespace paConsole.UI.Dialogs.Drilldowns
{
    partial class ucAddVirtualExpertAction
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
            this.ucAddVirtualExpertRule1 = new paConsole.UI.Dialogs.Drilldowns.ucAddVirtualExpertRule();
            this.comboExpertAction = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ucAddVirtualExpertRule1
            // 
            this.ucAddVirtualExpertRule1.DataValidity = null;
            this.ucAddVirtualExpertRule1.Filter = null;
            this.ucAddVirtualExpertRule1.Location = new System.Drawing.Point(21, 23);
            this.ucAddVirtualExpertRule1.Name = "ucAddVirtualExpertRule1";
            this.ucAddVirtualExpertRule1.NewRule = null;
            this.ucAddVirtualExpertRule1.Size = new System.Drawing.Size(541, 100);
            this.ucAddVirtualExpertRule1.TabIndex = 26;
            // 
            // comboExpertAction
            // 
            this.comboExpertAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboExpertAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.comboExpertAction.FormattingEnabled = true;
            this.comboExpertAction.Location = new System.Drawing.Point(184, 159);
            this.comboExpertAction.Name = "comboExpertAction";
            this.comboExpertAction.Size = new System.Drawing.Size(283, 24);
            this.comboExpertAction.Sorted = false;
            this.comboExpertAction.TabIndex = 25;
            this.comboExpertAction.SelectedIndexChanged += new System.EventHandler(this.comboExpertAction_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label5.Location = new System.Drawing.Point(24, 135);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 16);
            this.label5.TabIndex = 24;
            this.label5.Text = "Run Script Action:";
            // 
            // ucAddVirtualExpertAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucAddVirtualExpertRule1);
            this.Controls.Add(this.comboExpertAction);
            this.Controls.Add(this.label5);
            this.Name = "ucAddVirtualExpertAction";
            this.Size = new System.Drawing.Size(563, 218);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ucAddVirtualExpertRule ucAddVirtualExpertRule1;
        private System.Windows.Forms.ComboBox comboExpertAction;
        private System.Windows.Forms.Label label5;
    }
}
