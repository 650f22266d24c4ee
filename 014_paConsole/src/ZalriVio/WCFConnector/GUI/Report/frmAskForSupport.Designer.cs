using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace ZalriVio.WCFConnector.GUI.Report
{
    public class frmAskForSupport : DevComponents.DotNetBar.Metro.MetroForm
    {
        public frmAskForSupport(bool bEvaluationMode)
        {
            this.InitializeComponent();
            this.m_bEvaluationMode = bEvaluationMode;
            this.ucAskTheSupportTeam1.Init(bEvaluationMode);
        }

        public UserManagement.DataContracts.PublishReportRequest ReportRequest
        {
            get
            {
                return this.ucAskTheSupportTeam1.ReportRequest;
            }
        }

        public string AppVarion
        {
            get
            {
                return this.ucAskTheSupportTeam1.sVersion;
            }
            set
            {
                this.ucAskTheSupportTeam1.sVersion = value;
            }
        }

        public string UserId
        {
            get
            {
                return this.ucAskTheSupportTeam1.sSubmittedBy;
            }
            set
            {
                this.ucAskTheSupportTeam1.sSubmittedBy = value;
            }
        }

        public DialogResult ShowNewAskTheSupportTeam()
        {
            this.ucAskTheSupportTeam1.ReportType = Engines.e_ReportType.EmailLog;
            this.Text = "Ask The Support Team";
            return base.ShowDialog();
        }


        private void btnReport_Click(object sender, EventArgs e)
        {
            try
            {
                this.ucAskTheSupportTeam1.ReportClick();
                if (this.m_bEvaluationMode)
                {
                    using (paConsole.UI.LoginWizards.frmEvaluationEnterMail frmEvaluationEnterMail = new paConsole.UI.LoginWizards.frmEvaluationEnterMail())
                    {
                        frmEvaluationEnterMail.Init(true);
                        if (frmEvaluationEnterMail.ShowDialog() == DialogResult.OK)
                        {
                            this.ReportRequest.Nickname = frmEvaluationEnterMail.GetNickname();
                        }
                        else
                        {
                            base.DialogResult = DialogResult.Cancel;
                            base.Close();
                            return;
                        }
                    }
                }
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during send report. " + CalnoRix.General.sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ucAskTheSupportTeam1 = new ucAskTheSupportTeam();
            this.panelEx2 = new PanelEx();
            this.btnReport = new ButtonX();
            this.btnCancel = new ButtonX();
            this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
            this.panelEx2.SuspendLayout();
            base.SuspendLayout();
            this.ucAskTheSupportTeam1.BackColor = Color.White;
            this.ucAskTheSupportTeam1.bZipFiles = true;
            this.ucAskTheSupportTeam1.Dock = DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucAskTheSupportTeam1, eAmbientSettings.None);
            this.ucAskTheSupportTeam1.ForeColor = Color.Black;
            this.ucAskTheSupportTeam1.Location = new Point(0, 0);
            this.ucAskTheSupportTeam1.Name = "ucAskTheSupportTeam1";
            this.ucAskTheSupportTeam1.ReadOnly = false;
            this.ucAskTheSupportTeam1.ReportType = Engines.e_ReportType.UnpublishReport;
            this.ucAskTheSupportTeam1.sDescription = "";
            this.ucAskTheSupportTeam1.ShowButtons = true;
            this.ucAskTheSupportTeam1.Size = new Size(498, 492);
            this.ucAskTheSupportTeam1.sMoreInformation = null;
            this.ucAskTheSupportTeam1.sSubmittedBy = "";
            this.ucAskTheSupportTeam1.sTitle = "";
            this.ucAskTheSupportTeam1.sVersion = "";
            this.ucAskTheSupportTeam1.TabIndex = 0;
            this.panelEx2.CanvasColor = SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = eDotNetBarStyle.Office2010;
            this.panelEx2.Controls.Add(this.btnReport);
            this.panelEx2.Controls.Add(this.btnCancel);
            this.panelEx2.DisabledBackColor = Color.Empty;
            this.panelEx2.Dock = DockStyle.Bottom;
            this.panelEx2.Location = new Point(0, 456);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new Size(498, 36);
            this.panelEx2.Style.Alignment = StringAlignment.Center;
            this.panelEx2.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx2.Style.Border = eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx2.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 3;
            this.btnReport.AccessibleRole = AccessibleRole.PushButton;
            this.btnReport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnReport.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnReport.DialogResult = DialogResult.OK;
            this.btnReport.Location = new Point(319, 6);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new Size(79, 24);
            this.btnReport.Style = eDotNetBarStyle.Office2010;
            this.btnReport.TabIndex = 8;
            this.btnReport.Text = "&Submit";
            this.btnReport.Click += this.btnReport_Click;
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(405, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(79, 24);
            this.btnCancel.Style = eDotNetBarStyle.Office2010;
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += this.btnCancel_Click;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(498, 492);
            base.Controls.Add(this.panelEx2);
            base.Controls.Add(this.ucAskTheSupportTeam1);
            this.DoubleBuffered = true;
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmAskForSupport";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.panelEx2.ResumeLayout(false);
            base.ResumeLayout(false);
        }
		private DevComponents.DotNetBar.PanelEx panelEx2;
        private DevComponents.DotNetBar.ButtonX btnReport;
        private ButtonX btnCancel;
        private StyleManagerAmbient styleManagerAmbient1;
		
        private bool m_bEvaluationMode;

        private IContainer components;

        private ucAskTheSupportTeam ucAskTheSupportTeam1;
    }
}
