using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using License.WS.Shared.DataContracts;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.ScheduleElements;

namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    public partial class ucMonitorStatusSummary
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
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtStatus = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtConnectivity = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtLoginStatus = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtMonitorAccount = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.txtCurrentlyMonitoring = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.txtMonitorVersion = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtDataUpload = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(14, 18);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(109, 15);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Computer Name: ";
            // 
            // labelX2
            // 
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(14, 46);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(109, 15);
            this.labelX2.TabIndex = 1;
            this.labelX2.Text = "Status:";
            // 
            // labelX3
            // 
            // 
            // 
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(14, 74);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(119, 15);
            this.labelX3.TabIndex = 2;
            this.labelX3.Text = "Resources Connected:";
            // 
            // labelX4
            // 
            // 
            // 
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(14, 102);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(109, 15);
            this.labelX4.TabIndex = 3;
            this.labelX4.Text = "Login Mode:";
            // 
            // txtName
            // 
            // 
            // 
            // 
            this.txtName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtName.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtName.DisabledBackColor = System.Drawing.Color.White;
            this.txtName.ForeColor = System.Drawing.Color.Black;
            this.txtName.Location = new System.Drawing.Point(140, 13);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(259, 20);
            this.txtName.TabIndex = 5;
            // 
            // txtStatus
            // 
            // 
            // 
            // 
            this.txtStatus.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtStatus.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtStatus.Border.Class = "TextBoxBorder";
            this.txtStatus.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtStatus.DisabledBackColor = System.Drawing.Color.White;
            this.txtStatus.ForeColor = System.Drawing.Color.Black;
            this.txtStatus.Location = new System.Drawing.Point(140, 41);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(259, 20);
            this.txtStatus.TabIndex = 6;
            // 
            // txtConnectivity
            // 
            // 
            // 
            // 
            this.txtConnectivity.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtConnectivity.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtConnectivity.Border.Class = "TextBoxBorder";
            this.txtConnectivity.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtConnectivity.DisabledBackColor = System.Drawing.Color.White;
            this.txtConnectivity.ForeColor = System.Drawing.Color.Black;
            this.txtConnectivity.Location = new System.Drawing.Point(140, 69);
            this.txtConnectivity.Name = "txtConnectivity";
            this.txtConnectivity.ReadOnly = true;
            this.txtConnectivity.Size = new System.Drawing.Size(259, 20);
            this.txtConnectivity.TabIndex = 7;
            // 
            // txtLoginStatus
            // 
            // 
            // 
            // 
            this.txtLoginStatus.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtLoginStatus.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtLoginStatus.Border.Class = "TextBoxBorder";
            this.txtLoginStatus.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtLoginStatus.DisabledBackColor = System.Drawing.Color.White;
            this.txtLoginStatus.ForeColor = System.Drawing.Color.Black;
            this.txtLoginStatus.Location = new System.Drawing.Point(140, 97);
            this.txtLoginStatus.Name = "txtLoginStatus";
            this.txtLoginStatus.ReadOnly = true;
            this.txtLoginStatus.Size = new System.Drawing.Size(259, 20);
            this.txtLoginStatus.TabIndex = 8;
            // 
            // txtMonitorAccount
            // 
            // 
            // 
            // 
            this.txtMonitorAccount.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtMonitorAccount.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMonitorAccount.Border.Class = "TextBoxBorder";
            this.txtMonitorAccount.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMonitorAccount.DisabledBackColor = System.Drawing.Color.White;
            this.txtMonitorAccount.ForeColor = System.Drawing.Color.Black;
            this.txtMonitorAccount.Location = new System.Drawing.Point(140, 153);
            this.txtMonitorAccount.Name = "txtMonitorAccount";
            this.txtMonitorAccount.ReadOnly = true;
            this.txtMonitorAccount.Size = new System.Drawing.Size(259, 20);
            this.txtMonitorAccount.TabIndex = 12;
            // 
            // labelX6
            // 
            // 
            // 
            // 
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Location = new System.Drawing.Point(14, 158);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(109, 15);
            this.labelX6.TabIndex = 11;
            this.labelX6.Text = "Monitor Username:";
            // 
            // txtCurrentlyMonitoring
            // 
            // 
            // 
            // 
            this.txtCurrentlyMonitoring.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtCurrentlyMonitoring.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtCurrentlyMonitoring.Border.Class = "TextBoxBorder";
            this.txtCurrentlyMonitoring.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtCurrentlyMonitoring.DisabledBackColor = System.Drawing.Color.White;
            this.txtCurrentlyMonitoring.ForeColor = System.Drawing.Color.Black;
            this.txtCurrentlyMonitoring.Location = new System.Drawing.Point(140, 181);
            this.txtCurrentlyMonitoring.Name = "txtCurrentlyMonitoring";
            this.txtCurrentlyMonitoring.ReadOnly = true;
            this.txtCurrentlyMonitoring.Size = new System.Drawing.Size(259, 20);
            this.txtCurrentlyMonitoring.TabIndex = 14;
            // 
            // labelX7
            // 
            // 
            // 
            // 
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Location = new System.Drawing.Point(14, 186);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(109, 15);
            this.labelX7.TabIndex = 13;
            this.labelX7.Text = "Primary Monitor:";
            // 
            // labelX8
            // 
            // 
            // 
            // 
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Location = new System.Drawing.Point(14, 130);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(109, 15);
            this.labelX8.TabIndex = 15;
            this.labelX8.Text = "Monitor Version:";
            // 
            // txtMonitorVersion
            // 
            // 
            // 
            // 
            this.txtMonitorVersion.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtMonitorVersion.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMonitorVersion.Border.Class = "TextBoxBorder";
            this.txtMonitorVersion.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMonitorVersion.DisabledBackColor = System.Drawing.Color.White;
            this.txtMonitorVersion.ForeColor = System.Drawing.Color.Black;
            this.txtMonitorVersion.Location = new System.Drawing.Point(140, 125);
            this.txtMonitorVersion.Name = "txtMonitorVersion";
            this.txtMonitorVersion.ReadOnly = true;
            this.txtMonitorVersion.Size = new System.Drawing.Size(259, 20);
            this.txtMonitorVersion.TabIndex = 16;
            // 
            // txtDataUpload
            // 
            // 
            // 
            // 
            this.txtDataUpload.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtDataUpload.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtDataUpload.Border.Class = "TextBoxBorder";
            this.txtDataUpload.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDataUpload.DisabledBackColor = System.Drawing.Color.White;
            this.txtDataUpload.ForeColor = System.Drawing.Color.Black;
            this.txtDataUpload.Location = new System.Drawing.Point(140, 209);
            this.txtDataUpload.Name = "txtDataUpload";
            this.txtDataUpload.ReadOnly = true;
            this.txtDataUpload.Size = new System.Drawing.Size(259, 20);
            this.txtDataUpload.TabIndex = 18;
            // 
            // labelX5
            // 
            // 
            // 
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Location = new System.Drawing.Point(14, 214);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(109, 15);
            this.labelX5.TabIndex = 17;
            this.labelX5.Text = "Data Upload:";
            // 
            // ucMonitorStatusSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtDataUpload);
            this.Controls.Add(this.labelX5);
            this.Controls.Add(this.txtMonitorVersion);
            this.Controls.Add(this.labelX8);
            this.Controls.Add(this.txtCurrentlyMonitoring);
            this.Controls.Add(this.labelX7);
            this.Controls.Add(this.txtMonitorAccount);
            this.Controls.Add(this.labelX6);
            this.Controls.Add(this.txtLoginStatus);
            this.Controls.Add(this.txtConnectivity);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelX4);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.labelX1);
            this.Name = "ucMonitorStatusSummary";
            this.Size = new System.Drawing.Size(412, 245);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtStatus;
        private DevComponents.DotNetBar.Controls.TextBoxX txtConnectivity;
        private DevComponents.DotNetBar.Controls.TextBoxX txtLoginStatus;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMonitorAccount;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCurrentlyMonitoring;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMonitorVersion;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDataUpload;
        private DevComponents.DotNetBar.LabelX labelX5;
    }
}
