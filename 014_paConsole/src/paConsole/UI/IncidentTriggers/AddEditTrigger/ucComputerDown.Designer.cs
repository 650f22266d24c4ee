using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    partial class ucComputerDown
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code  

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.upperPanel = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cbxAny = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbxShutDown = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbxAgentGoingDown = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbxConnectionDissmised = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblActivate = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.lowerPanel = new System.Windows.Forms.Panel();
            this.ucDuration1 = new paConsole.UI.IncidentTriggers.AddEditTrigger.ucDuration();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.upperPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.lowerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // upperPanel
            // 
            this.upperPanel.Controls.Add(this.panel3);
            this.upperPanel.Controls.Add(this.lblActivate);
            this.upperPanel.Controls.Add(this.labelX1);
            this.upperPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.upperPanel.Location = new System.Drawing.Point(0, 0);
            this.upperPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.upperPanel.Name = "panel1";
            this.upperPanel.Size = new System.Drawing.Size(525, 308);
            this.upperPanel.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cbxAny);
            this.panel3.Controls.Add(this.cbxShutDown);
            this.panel3.Controls.Add(this.cbxAgentGoingDown);
            this.panel3.Controls.Add(this.cbxConnectionDissmised);
            this.panel3.Location = new System.Drawing.Point(30, 102);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(366, 182);
            this.panel3.TabIndex = 87;
            // 
            // cbxAny
            // 
            this.cbxAny.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxAny.FocusCuesEnabled = false;
            this.cbxAny.Location = new System.Drawing.Point(4, 143);
            this.cbxAny.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxAny.Name = "cbxAny";
            this.cbxAny.Size = new System.Drawing.Size(208, 34);
            this.cbxAny.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxAny.TabIndex = 85;
            this.cbxAny.Text = "  Any of the above";
            this.cbxAny.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbx_All_CheckedChangedEx);
            // 
            // cbxShutDown
            // 
            this.cbxShutDown.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxShutDown.FocusCuesEnabled = false;
            this.cbxShutDown.Location = new System.Drawing.Point(4, 9);
            this.cbxShutDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxShutDown.Name = "cbxShutDown";
            this.cbxShutDown.Size = new System.Drawing.Size(321, 35);
            this.cbxShutDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxShutDown.TabIndex = 82;
            this.cbxShutDown.Text = "  If the machine shuts down gracefully";
            this.cbxShutDown.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbxShutDown_CheckedChangedEx);
            // 
            // cbxAgentGoingDown
            // 
            this.cbxAgentGoingDown.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxAgentGoingDown.FocusCuesEnabled = false;
            this.cbxAgentGoingDown.Location = new System.Drawing.Point(4, 54);
            this.cbxAgentGoingDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxAgentGoingDown.Name = "cbxAgentGoingDown";
            this.cbxAgentGoingDown.Size = new System.Drawing.Size(348, 35);
            this.cbxAgentGoingDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxAgentGoingDown.TabIndex = 83;
            this.cbxAgentGoingDown.Text = "  If the ZalriVio Agent service is stopped";
            this.cbxAgentGoingDown.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbxAgentGoingDown_CheckedChangedEx);
            // 
            // cbxConnectionDissmised
            // 
            this.cbxConnectionDissmised.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxConnectionDissmised.FocusCuesEnabled = false;
            this.cbxConnectionDissmised.Location = new System.Drawing.Point(4, 98);
            this.cbxConnectionDissmised.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbxConnectionDissmised.Name = "cbxConnectionDissmised";
            this.cbxConnectionDissmised.Size = new System.Drawing.Size(376, 35);
            this.cbxConnectionDissmised.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxConnectionDissmised.TabIndex = 84;
            this.cbxConnectionDissmised.Text = "  If managed computer becomes unreachable";
            this.cbxConnectionDissmised.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.cbxConnectionDissmised_CheckedChangedEx);
            // 
            // lblActivate
            // 
            this.lblActivate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.lblActivate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblActivate.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblActivate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActivate.ForeColor = System.Drawing.Color.Black;
            this.lblActivate.Location = new System.Drawing.Point(0, 0);
            this.lblActivate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lblActivate.Name = "lblActivate";
            this.lblActivate.PaddingLeft = 6;
            this.lblActivate.Size = new System.Drawing.Size(525, 55);
            this.lblActivate.TabIndex = 86;
            this.lblActivate.Text = "Note: Machine Down incidents will not be recorded unless ZalriVio Monitor is act" +
    "ive.";
            this.lblActivate.WordWrap = true;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(30, 66);
            this.labelX1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(207, 35);
            this.labelX1.TabIndex = 81;
            this.labelX1.Text = "Record an incident:";
            // 
            // lowerPanel
            // 
            this.lowerPanel.Controls.Add(this.ucDuration1);
            this.lowerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lowerPanel.Location = new System.Drawing.Point(0, 329);
            this.lowerPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lowerPanel.Name = "panel2";
            this.lowerPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
            this.lowerPanel.Size = new System.Drawing.Size(525, 54);
            this.lowerPanel.TabIndex = 1;
            // 
            // ucDuration1
            // 
            this.ucDuration1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucDuration1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ucDuration1.Location = new System.Drawing.Point(0, -1);
            this.ucDuration1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ucDuration1.Name = "ucDuration1";
            this.ucDuration1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
            this.ucDuration1.Size = new System.Drawing.Size(525, 46);
            this.ucDuration1.TabIndex = 0;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipTitle = "This configuration setting cannot be modified in Community Triggers.\\n Please crea" +
    "te a new trigger manually with the desired settings.";
            // 
            // ucComputerDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lowerPanel);
            this.Controls.Add(this.upperPanel);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucComputerDown";
            this.Size = new System.Drawing.Size(525, 383);
            this.upperPanel.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.lowerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region ControlsDefinition

        private StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.Panel upperPanel;
        private System.Windows.Forms.Panel lowerPanel;
        private LabelX labelX1;
        private CheckBoxX cbxAny;
        private CheckBoxX cbxShutDown;
        private CheckBoxX cbxAgentGoingDown;
        private CheckBoxX cbxConnectionDissmised;
        private System.Windows.Forms.Panel panel3;
        private LabelX lblActivate;
        #endregion

        private ucDuration ucDuration1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
