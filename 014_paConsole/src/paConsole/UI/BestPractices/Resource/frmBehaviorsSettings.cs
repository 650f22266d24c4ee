/*
 * Shows a modal dialog for editing the behaviors of one checklist association. The embedded
 * ucBehaviorsSettings fills the area above a bottom button panel. Init hands the association,
 * engine and repository straight to that control. OK applies the control's changes and then closes
 * the form. Cancel, or Escape through CancelButton, closes without applying them.
 */
using System;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;

using CalnoRix.ZalriVio.Client.BestPractices.Repository;

namespace paConsole.UI.BestPractices.Resource {
	public class frmBehaviorsSettings : MetroForm {
        private System.ComponentModel.IContainer components;
        private ucBehaviorsSettings ucBehaviorsSettings1;
        private PanelEx panelEx1;
        private ButtonX btnOK;
        private ButtonX btnCancel;

		public frmBehaviorsSettings()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Initial the control and load data
        /// </summary>
        /// <param name="clce"></param>
        /// <param name="engine"></param>
        /// <param name="repo"></param>
        internal void Init(ChecklistAssociationItem clce, CalnoRix.ZalriVio.Client.paConsoleEngine engine, CalnoRix.ZalriVio.Client.BestPractices.IBestPracticeRepository repo)
        {
            // The caller must call this before ShowDialog, as EditBehaviorsWithToolTip does, so
            // the control has its data when it first appears.
            this.ucBehaviorsSettings1.Init(clce, engine, repo);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Changes are applied before Close, while the embedded control is still alive and
            // holds the edited values.
            this.ucBehaviorsSettings1.ApplyChenges();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBehaviorsSettings));
            this.ucBehaviorsSettings1 = new ucBehaviorsSettings();
            this.panelEx1 = new PanelEx();
            this.btnOK = new ButtonX();
            this.btnCancel = new ButtonX();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucBehaviorsSettings1
            // 
            this.ucBehaviorsSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucBehaviorsSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucBehaviorsSettings1.Name = "ucBehaviorsSettings1";
            this.ucBehaviorsSettings1.Size = new System.Drawing.Size(787, 397);
            this.ucBehaviorsSettings1.TabIndex = 0;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.btnOK);
            this.panelEx1.Controls.Add(this.btnCancel);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx1.Location = new System.Drawing.Point(0, 397);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(787, 54);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new System.Drawing.Point(591, 19);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(685, 19);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmBehaviorsSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(787, 451);
            this.Controls.Add(this.ucBehaviorsSettings1);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(787, 397);
            this.Name = "frmBehaviorsSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Checklist Behaviors";
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
