namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    partial class ucDuration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDuration));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelDuration = new DevComponents.DotNetBar.LabelX();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.cbxTimeUnits = new System.Windows.Forms.ComboBox();
            this.notificationsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labelDuration);
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Controls.Add(this.cbxTimeUnits);
            this.panel1.Location = new System.Drawing.Point(4, 2);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(555, 46);
            this.panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox1.Location = new System.Drawing.Point(227, 3);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(44, 32);
            this.pictureBox1.TabIndex = 30;
            this.pictureBox1.TabStop = false;
            this.notificationsToolTip.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // labelDuration
            // 
            this.labelDuration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelDuration.Location = new System.Drawing.Point(0, 6);
            this.labelDuration.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(231, 23);
            this.labelDuration.TabIndex = 82;
            this.labelDuration.Text = "Minimum duration in new state:";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(279, 2);
            this.numericUpDown1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(58, 26);
            this.numericUpDown1.TabIndex = 15;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // cbxTimeUnits
            // 
            this.cbxTimeUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxTimeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTimeUnits.FormattingEnabled = true;
            this.cbxTimeUnits.Location = new System.Drawing.Point(346, 2);
            this.cbxTimeUnits.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxTimeUnits.Name = "cbxTimeUnits";
            this.cbxTimeUnits.Size = new System.Drawing.Size(205, 28);
            this.cbxTimeUnits.TabIndex = 16;
            this.cbxTimeUnits.SelectedIndexChanged += new System.EventHandler(this.cbxTimeUnits_SelectedIndexChanged);
            // 
            // notificationsToolTip
            // 
            this.notificationsToolTip.AutomaticDelay = 999999999;
            this.notificationsToolTip.AutoPopDelay = 999999999;
            this.notificationsToolTip.InitialDelay = 999999999;
            this.notificationsToolTip.ReshowDelay = 999999999;
            // 
            // ucDuration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucDuration";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
            this.Size = new System.Drawing.Size(559, 51);
            this.VisibleChanged += new System.EventHandler(this.ucDuration_VisibleChanged);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.ComboBox cbxTimeUnits;
        private DevComponents.DotNetBar.LabelX labelDuration;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip notificationsToolTip;
    }
}
