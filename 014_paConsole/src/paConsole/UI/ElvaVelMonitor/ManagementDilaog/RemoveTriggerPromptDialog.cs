/*
 * Confirmation dialog that hosts a prompt control above a bottom bar with Yes and No buttons. Yes
 * closes it with DialogResult.Yes, and No closes it with DialogResult.No. The caller then reads
 * DeleteProfileFolder, which passes through the prompt control's choice.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public class RemoveTriggerPromptDialog : MetroForm
    {
        private System.ComponentModel.IContainer components;
        private ucRemoveTriggerPrompt ucRemoveTriggerPrompt1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnYes;
        private DevComponents.DotNetBar.ButtonX btnNo;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;

        public RemoveTriggerPromptDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read straight from the embedded prompt control, so it reflects the control's value when
        /// it is read.
        /// </summary>
        public bool DeleteProfileFolder { get { return ucRemoveTriggerPrompt1.DeleteProfileFolder; } }

        void btnYes_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        void btnNo_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        /// <summary>
        /// Focus goes to the prompt control first, so that SelectActiveControl can then move focus
        /// to a child inside it.
        /// </summary>
        void RemoveTriggerPromptDialog_Load(object sender, System.EventArgs e)
        {
            this.ActiveControl = this.ucRemoveTriggerPrompt1;
            this.ucRemoveTriggerPrompt1.SelectActiveControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton are both btnNo, so Enter and Escape both answer No.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveTriggerPromptDialog));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnYes = new DevComponents.DotNetBar.ButtonX();
            this.btnNo = new DevComponents.DotNetBar.ButtonX();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.ucRemoveTriggerPrompt1 = new ucRemoveTriggerPrompt();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.btnYes);
            this.panelEx1.Controls.Add(this.btnNo);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.panelEx1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panelEx1.Location = new System.Drawing.Point(0, 84);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(568, 33);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // btnYes
            // 
            this.btnYes.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYes.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnYes.Location = new System.Drawing.Point(400, 6);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 23);
            this.btnYes.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "&Yes";
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNo.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNo.Location = new System.Drawing.Point(481, 6);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 23);
            this.btnNo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNo.TabIndex = 0;
            this.btnNo.Text = "&No";
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // ucRemoveTriggerPrompt1
            // 
            this.ucRemoveTriggerPrompt1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.ucRemoveTriggerPrompt1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucRemoveTriggerPrompt1.ForeColor = System.Drawing.Color.Black;
            this.ucRemoveTriggerPrompt1.Location = new System.Drawing.Point(0, 0);
            this.ucRemoveTriggerPrompt1.MaximumSize = new System.Drawing.Size(568, 84);
            this.ucRemoveTriggerPrompt1.MinimumSize = new System.Drawing.Size(568, 84);
            this.ucRemoveTriggerPrompt1.Name = "ucRemoveTriggerPrompt1";
            this.ucRemoveTriggerPrompt1.Size = new System.Drawing.Size(568, 84);
            this.ucRemoveTriggerPrompt1.TabIndex = 0;
            // 
            // RemoveTriggerPromptDialog
            // 
            this.AcceptButton = this.btnNo;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(568, 117);
            this.Controls.Add(this.ucRemoveTriggerPrompt1);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoveTriggerPromptDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uninstalling ZalriVio Monitor";
            this.Load += new System.EventHandler(this.RemoveTriggerPromptDialog_Load);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
