/*
 * A login-wizard page that shows the progress of downloading and then unzipping an upgrade. Init
 * resets the bar to zero. The host then reports progress through UpdateUpgradeProgress, which goes
 * through SetProgress and the shared QueueSafeInvoke helper before setting the bar. StartUnzip
 * switches the label to the unzip message and restarts the bar at zero. The only user action, the
 * close button, is raised as ExitClicked for the host to handle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
    public class ucUpgradeProgress : UserControl
    {
        public ucUpgradeProgress()
        {
            InitializeComponent();
        }

        public void Init()
        {
            this.progressBarX1.Value = 0; 
        }

        /// <summary>
        /// The iProgress value is passed to the helper as the argument array. When the helper
        /// returns true, the method returns without touching the bar.
        /// </summary>
        private void SetProgress(int iProgress)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { iProgress }))
                return;

            progressBarX1.Value = iProgress;
        }

        #region Exit button
        public event EventHandler ExitClicked;
        private void ExitUpgradeProcess()
        {
            if (ExitClicked != null)
                ExitClicked(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            ExitUpgradeProcess();
        }
        #endregion

        public void UpdateUpgradeProgress(int iProgress)
        {
            SetProgress(iProgress);
        }

        /// <summary>
        /// The label text is set directly, and only the bar reset goes through SetProgress.
        /// </summary>
        internal void StartUnzip()
        {
            labelX1.Text = "Please wait while the current version of ZalriVio is unzipped...";
            SetProgress(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. labelX1 starts with the download message, which StartUnzip later
        /// replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblHeaderText = new DevComponents.DotNetBar.LabelX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeaderText
            // 
            this.lblHeaderText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeaderText.Font = new System.Drawing.Font("Corbel", 21F);
            this.lblHeaderText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.lblHeaderText.Location = new System.Drawing.Point(24, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblHeaderText, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblHeaderText, "HeaderLabel");
            this.lblHeaderText.Margin = new System.Windows.Forms.Padding(2);
            this.lblHeaderText.Name = "lblHeaderText";
            this.lblHeaderText.Size = new System.Drawing.Size(409, 31);
            this.lblHeaderText.TabIndex = 33;
            this.lblHeaderText.Text = "ZalriVio Software Update";
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 50;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(28, 166);
            this.loginStyleManager1.SetLoginKeyComponent(this.progressBarX1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.progressBarX1, null);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.Size = new System.Drawing.Size(660, 23);
            this.progressBarX1.TabIndex = 51;
            this.progressBarX1.Text = "progressBarX1";
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(554, 22);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 52;
            this.labelX1.Text = "Please wait while the current version of ZalriVio is downloaded...";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 90;
            this.pictureBox1.TabStop = false;
            // 
            // ucUpgradeProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.progressBarX1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblHeaderText);
            this.DoubleBuffered = true;
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucUpgradeProgress";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.LabelX lblHeaderText;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private paConsole.UI.Wizards.SpacedLabel labelX1;
        private LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
