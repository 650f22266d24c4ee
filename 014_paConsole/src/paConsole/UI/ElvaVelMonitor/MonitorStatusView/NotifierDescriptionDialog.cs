/*
 * Modal prompt that offers to deploy a monitor. It offers three actions: open the monitor
 * settings, close, or open the documentation link. The caller must pass an engine to Init before
 * the Deploy button can act, because a null engine makes the settings step return silently.
 * Deploying opens the settings dialog on the ManageMonitors tab with an add-monitor request. This
 * prompt closes once that modal dialog returns.
 */
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.Core.ADM;
using CalnoRix.ZalriVio.Client;
using DevComponents.DotNetBar;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.GalriRa;

namespace paConsole.UI.ElvaVelMonitor.MonitorStatusView
{
    public class NotifierDescriptionDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Null until Init is called.
        /// </summary>
        private paConsoleEngine engine;

        private System.ComponentModel.IContainer components;
        private PanelEx panelEx1;
        private LabelX labelX1;
        private ButtonX btnDeployMonitor;
        private PanelEx panelEx2;
        private ucLabelHeader ucLabelHeader1;
        private PanelEx pnlTop;
        private ButtonX btnNotnow;
        private LabelX labelX2;
        private LinkLabel linkSupportLabel;

        public NotifierDescriptionDialog()
        {
            InitializeComponent();
        }

        public void Init(paConsoleEngine engine)
        {
            this.engine = engine;
        }

        private void btnDeployMonitor_Click(object sender, System.EventArgs e)
        {
            // ShowDialog inside blocks until the settings dialog closes, so this prompt stays open
            // behind it until then.
            OpenSettingsDialog(true);
            this.Close();
        }

        /// <summary>
        /// True passes a new OpenAddMonitor to the settings dialog; false passes null.
        /// </summary>
        private void OpenSettingsDialog(bool openAddMonitor)
        {
            OpenAddMonitor settings = null;
            try
            {
                if (engine == null)
                {
                    return;
                }

                // Under lockdown or with all settings disabled, it returns with no message to the
                // user.
                if (ADMFactory.HasLockdownRestrictions("TabManageMonitors") || ADMFactory.IsAllSettingsDisabled())
                {
                    return;
                }

                if (openAddMonitor)
                {
                    settings = new OpenAddMonitor();
                }

                // The using block disposes the settings dialog as soon as its modal ShowDialog
                // returns.
                using (ZalriVioSettingsDialog settingsDialog = new ZalriVioSettingsDialog())
                {
                    settingsDialog.Init(engine, SettingsType.ManageMonitors, settings);
                    settingsDialog.ShowDialog();
                }
            }
            catch (System.Exception exception)
            {
                // The exception is shown in a message box and not rethrown, so the Deploy handler
                // still closes the prompt.
                MessageBoxEx.Show(string.Concat("Error during open settings dialog. ", sxDebug.GetRecursiveException(exception)), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btnNotnow_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void linkSupportLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.DeployMonitorWarningLink);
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
        /// The header panel and both labels dock to the top in that order. The button panel docks
        /// to the bottom, and the link sits at a fixed position in the lower right.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifierDescriptionDialog));
            this.panelEx1 = new PanelEx();
            this.linkSupportLabel = new LinkLabel();
            this.labelX2 = new LabelX();
            this.labelX1 = new LabelX();
            this.pnlTop = new PanelEx();
            this.ucLabelHeader1 = new ucLabelHeader();
            this.btnDeployMonitor = new ButtonX();
            this.panelEx2 = new PanelEx();
            this.btnNotnow = new ButtonX();
            this.panelEx1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.panelEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.linkSupportLabel);
            this.panelEx1.Controls.Add(this.labelX2);
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(746, 325);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // linkSupportLabel
            // 
            this.linkSupportLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.linkSupportLabel.Location = new System.Drawing.Point(455, 295);
            this.linkSupportLabel.Margin = new Padding(0);
            this.linkSupportLabel.Name = "linkSupportLabel";
            this.linkSupportLabel.Size = new System.Drawing.Size(241, 25);
            this.linkSupportLabel.TabIndex = 10;
            this.linkSupportLabel.TabStop = true;
            this.linkSupportLabel.Text = "ZalriVio Monitor documentation";
            this.linkSupportLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSupportLabel_LinkClicked);
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX2.Dock = DockStyle.Top;
            this.labelX2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX2.ForeColor = System.Drawing.Color.Red;
            this.labelX2.Location = new System.Drawing.Point(0, 258);
            this.labelX2.Name = "labelX2";
            this.labelX2.PaddingBottom = 6;
            this.labelX2.PaddingLeft = 6;
            this.labelX2.PaddingRight = 6;
            this.labelX2.PaddingTop = 6;
            this.labelX2.Size = new System.Drawing.Size(746, 62);
            this.labelX2.TabIndex = 6;
            this.labelX2.Text = resources.GetString("labelX2.Text");
            this.labelX2.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX2.WordWrap = true;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX1.Dock = DockStyle.Top;
            this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX1.Location = new System.Drawing.Point(0, 86);
            this.labelX1.Name = "labelX1";
            this.labelX1.PaddingBottom = 6;
            this.labelX1.PaddingLeft = 6;
            this.labelX1.PaddingRight = 6;
            this.labelX1.PaddingTop = 6;
            this.labelX1.Size = new System.Drawing.Size(746, 172);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            this.labelX1.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX1.WordWrap = true;
            // 
            // pnlTop
            // 
            this.pnlTop.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlTop.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(746, 86);
            this.pnlTop.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlTop.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlTop.Style.Border = eBorderType.SingleLine;
            this.pnlTop.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.pnlTop.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.pnlTop.Style.GradientAngle = 90;
            this.pnlTop.TabIndex = 2;
            this.pnlTop.Text = "panelEx3";
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Action is required on your behalf to enable uninterrupted monitoring of your resources.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = DockStyle.Fill;
            this.ucLabelHeader1.Header = "Deploy ZalriVio Monitor";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(746, 86);
            this.ucLabelHeader1.TabIndex = 1;
            // 
            // btnDeployMonitor
            // 
            this.btnDeployMonitor.AccessibleRole = AccessibleRole.PushButton;
            this.btnDeployMonitor.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDeployMonitor.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnDeployMonitor.DialogResult = DialogResult.OK;
            this.btnDeployMonitor.Location = new System.Drawing.Point(556, 6);
            this.btnDeployMonitor.Name = "btnDeployMonitor";
            this.btnDeployMonitor.Size = new System.Drawing.Size(89, 23);
            this.btnDeployMonitor.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnDeployMonitor.TabIndex = 0;
            this.btnDeployMonitor.Text = "&Deploy Monitor";
            this.btnDeployMonitor.Click += new System.EventHandler(this.btnDeployMonitor_Click);
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.Controls.Add(this.btnNotnow);
            this.panelEx2.Controls.Add(this.btnDeployMonitor);
            this.panelEx2.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx2.Dock = DockStyle.Bottom;
            this.panelEx2.Location = new System.Drawing.Point(0, 325);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(746, 35);
            this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx2.Style.Border = eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx2.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 2;
            // 
            // btnNotnow
            // 
            this.btnNotnow.AccessibleRole = AccessibleRole.PushButton;
            this.btnNotnow.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNotnow.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnNotnow.DialogResult = DialogResult.Cancel;
            this.btnNotnow.Location = new System.Drawing.Point(651, 6);
            this.btnNotnow.Name = "btnNotnow";
            this.btnNotnow.Size = new System.Drawing.Size(89, 23);
            this.btnNotnow.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnNotnow.TabIndex = 1;
            this.btnNotnow.Text = "&Not now";
            this.btnNotnow.Click += new System.EventHandler(this.btnNotnow_Click);
            // 
            // NotifierDescriptionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(746, 360);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.panelEx2);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotifierDescriptionDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Deploy ZalriVio Monitor";
            this.panelEx1.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.panelEx2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
