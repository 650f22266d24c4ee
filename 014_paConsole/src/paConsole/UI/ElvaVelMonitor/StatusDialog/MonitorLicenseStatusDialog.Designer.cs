using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using License.WS.Shared.DataContracts;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;


namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    public partial class MonitorLicenseStatusDialog 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(MonitorLicenseStatusDialog));
            this.ucLicensing1 = new paConsole.UI.Dialogs.ucLicensing();
            this.metroStyleManager1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.SuspendLayout();
            // 
            // ucLicensing1
            // 
            this.ucLicensing1.BackColor = System.Drawing.Color.Transparent;
            this.ucLicensing1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ucLicensing1.BackgroundImage")));
            this.ucLicensing1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.metroStyleManager1.SetEnableAmbientSettings(this.ucLicensing1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucLicensing1.Location = new System.Drawing.Point(9, 11);
            this.ucLicensing1.Margin = new System.Windows.Forms.Padding(0);
            this.ucLicensing1.Name = "ucLicensing1";
            this.ucLicensing1.Size = new System.Drawing.Size(602, 423);
            this.ucLicensing1.TabIndex = 0;
            // 
            // MonitorLicenseStatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(621, 444);
            this.Controls.Add(this.ucLicensing1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorLicenseStatusDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalriVio Monitor Service License";
            this.ResumeLayout(false);

        }
        private paConsole.UI.Dialogs.ucLicensing ucLicensing1;
        private StyleManagerAmbient metroStyleManager1;

        #endregion
    }
}
