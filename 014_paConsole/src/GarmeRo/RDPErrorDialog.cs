/*
 * Shows a modal error dialog for the remote desktop client: a caller passes text to ShowMessage,
 * which fills the message label and then blocks in ShowDialog until the OK button closes the form.
 * InitializeComponent builds the layout once, from the constructor: an icon, the message and a
 * clickable link label sit in a white panel docked to the top, with the OK button below it.
 * Clicking the link hands the link label's text to the shell through SecureProcessRunner.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComptBar = DevComponents.DotNetBar;
using libSecureProcessRunner;
using DevComponents.DotNetBar.Metro;

namespace GarmeRo
{
    /// <summary>
    /// Remote Desktop Client Dialog
    /// </summary>
    public class RDPErrorDialog : MetroForm
    {
        #region Controls

        private IContainer components = null;
        private LabelX lblMessage;
        private ButtonX btnOK;
        private PanelEx panel1;
        private PictureBox pictureBox1;
        private LabelX lblLink;

        #endregion

        #region Privates

        #endregion

        #region Publics

        /// <summary>
        /// Ctor
        /// </summary>
        public RDPErrorDialog()
        {
            InitializeComponent();
        }


        #endregion

        #region Events

        private void lblLink_MouseClick(object sender, EventArgs e)
        {
            try
            {
                // With UseShellExecute set, the shell opens the label text with its default
                // handler rather than treating it as an executable path. Any exception from the
                // launch is caught and discarded, so the dialog stays open and no error is shown.
                var process = new ProcessStartInfo();
                process.FileName = lblLink.Text;
                process.UseShellExecute = true;
                SecureProcessRunner.InvokeStartProcess(process);
            }
            catch { }
        }

        private void lblLink_MouseEnter(object sender, EventArgs e)
        {
        }

        private void lblLink_MouseLeave(object sender, EventArgs e)
        {
        }

        #endregion

        #region Delegate Invocations

        #endregion

        #region Interface Implementations

        #endregion

        public void ShowMessage(string sMessage)
        {
            lblMessage.Text = sMessage;
            // ShowDialog blocks the caller until the dialog closes, so the message text has to be
            // set before it.
            this.ShowDialog();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RDPErrorDialog));
            this.lblMessage = new LabelX();
            this.btnOK = new ButtonX();
            this.panel1 = new PanelEx();
            this.lblLink = new LabelX();
            this.pictureBox1 = new PictureBox();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = Color.White;
            this.lblMessage.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblMessage.ForeColor = Color.Black;
            this.lblMessage.Location = new Point(62, 3);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(339, 61);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "labelX1";
            this.lblMessage.WordWrap = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.ColorTable = eButtonColor.Orange;
            this.btnOK.Location = new Point(165, 107);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblLink);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.lblMessage);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(404, 101);
            this.panel1.Style.BackColor1.Color = Color.White;
            this.panel1.Style.BackColor2.Color = Color.White;
            this.panel1.TabIndex = 2;
            // 
            // lblLink
            // 
            this.lblLink.BackColor = Color.White;
            this.lblLink.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblLink.Cursor = Cursors.Hand;
            this.lblLink.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(177)));
            this.lblLink.ForeColor = Color.Black;
            this.lblLink.Location = new Point(62, 73);
            this.lblLink.Name = "lblLink";
            this.lblLink.Size = new Size(339, 23);
            this.lblLink.TabIndex = 2;
            this.lblLink.Text = "http://support.microsoft.com/kb/925876";
            this.lblLink.Click += new EventHandler(this.lblLink_MouseClick);
            this.lblLink.MouseEnter += new EventHandler(this.lblLink_MouseEnter);
            this.lblLink.MouseLeave += new EventHandler(this.lblLink_MouseLeave);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.ForeColor = Color.Black;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(44, 43);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // RDPErrorDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(404, 137);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RDPErrorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Terminal Services Client";
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
