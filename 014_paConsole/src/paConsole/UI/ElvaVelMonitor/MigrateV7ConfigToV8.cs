/*
 * Modal dialog asking which Primary Domain Connection settings to apply to all Monitors: the
 * existing shared ones or the older Monitor's. Init puts the monitor name into the second option's
 * placeholder, and callers read DialogResult and ShouldOverrideConfig afterwards. The title is
 * re-centred with leading spaces on every resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// This form is shown only on one occasion:
    /// New v8 Monitor is installed and a v7 Monitor is present 
    /// </summary>
    public class MigrateV7ConfigToV8 : Form
    {
        private System.ComponentModel.IContainer components;
        private Label labelHead;
        private Label labelQues;
        private RadioButton useExistRB;
        private RadioButton useOldRB;
        private Button continueButton;
        private Button cancelButton;

        public MigrateV7ConfigToV8()
        {
            this.InitializeComponent();
            Resize += MigrateV7ConfigToV8_OnResize;
        }

        private void MigrateV7ConfigToV8_OnResize(object sender, System.EventArgs e)
        {
            this.AlignWindowTitle();
        }

        private void AlignWindowTitle()
        {
            var gr = this.CreateGraphics();
            float half_font = gr.MeasureString(this.Text.Trim(), Font).Width / 2;
            // The title is padded until the padding reaches the gap between the form's centre and
            // half the title's width. Example: Width 558, title 120 wide, space 4 wide gives
            // distFromCenter 279 − 60 = 219 and a step of 2. The loop then runs 109 times, for 110
            // leading spaces.
            float distFromCenter = (this.Width / 2) - half_font;
            double SpaceWidth = gr.MeasureString(" ", Font).Width * 0.5;
            string aligned = " ";
            for (double i = 0; i + SpaceWidth < distFromCenter; i += SpaceWidth)
            {
                aligned += " ";
            }

            // Trimming first stops each resize from stacking new padding on the old.
            this.Text = aligned + this.Text.Trim();
        }

        public bool ShouldOverrideConfig()
        {
            // The existing-settings option is checked by default, so this is true only if the user
            // chose the older Monitor's settings.
            return this.useOldRB.Checked;
        }

        public void Init(string monitorName)
        {
            this.AlignWindowTitle();
            this.useOldRB.Text = string.Format(this.useOldRB.Text, monitorName);
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            // Only Continue sets OK. Cancel and closing the window leave a non-OK result, so
            // callers should test for OK before reading the choice.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.labelHead = new System.Windows.Forms.Label();
            this.labelQues = new System.Windows.Forms.Label();
            this.useExistRB = new System.Windows.Forms.RadioButton();
            this.useOldRB = new System.Windows.Forms.RadioButton();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelHead
            // 
            this.labelHead.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHead.Location = new System.Drawing.Point(13, 13);
            this.labelHead.Name = "labelHead";
            this.labelHead.Size = new System.Drawing.Size(540, 89);
            this.labelHead.TabIndex = 0;
            this.labelHead.Text = "ZalriVio has detected that Primary Domain Connection is already configured for t" +
    "he v8 Monitors. \r\nv8 Monitors settings are shared across all the Monitors in the" +
    " Cluster.";
            // 
            // labelQues
            // 
            this.labelQues.AutoSize = true;
            this.labelQues.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelQues.Location = new System.Drawing.Point(79, 131);
            this.labelQues.Name = "labelQues";
            this.labelQues.Size = new System.Drawing.Size(375, 20);
            this.labelQues.TabIndex = 1;
            this.labelQues.Text = "Which settings should be applied to all Monitors?";
            // 
            // useExistRB
            // 
            this.useExistRB.AutoSize = true;
            this.useExistRB.Checked = true;
            this.useExistRB.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.useExistRB.Location = new System.Drawing.Point(128, 168);
            this.useExistRB.Name = "useExistRB";
            this.useExistRB.Size = new System.Drawing.Size(278, 24);
            this.useExistRB.TabIndex = 2;
            this.useExistRB.TabStop = true;
            this.useExistRB.Text = "Use existing v8 Monitors settings";
            this.useExistRB.UseVisualStyleBackColor = true;
            // 
            // useOldRB
            // 
            this.useOldRB.AutoSize = true;
            this.useOldRB.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.useOldRB.Location = new System.Drawing.Point(128, 213);
            this.useOldRB.Name = "useOldRB";
            this.useOldRB.Size = new System.Drawing.Size(177, 24);
            this.useOldRB.TabIndex = 3;
            this.useOldRB.TabStop = true;
            this.useOldRB.Text = "Use old {0} settings";
            this.useOldRB.UseVisualStyleBackColor = true;
            // 
            // continueButton
            // 
            this.continueButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.continueButton.Location = new System.Drawing.Point(128, 267);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(149, 35);
            this.continueButton.TabIndex = 4;
            this.continueButton.Text = "Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(305, 267);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(149, 35);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // MigrateV7ConfigToV8
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(558, 314);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.useOldRB);
            this.Controls.Add(this.useExistRB);
            this.Controls.Add(this.labelQues);
            this.Controls.Add(this.labelHead);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MigrateV7ConfigToV8";
            this.Text = "Monitor Upgrade";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
