/*
 * Shows a modal Yes/No dialog and can remember the user's answer in the current user's registry,
 * so later calls skip the dialog. ShowKeepConnected first reads any stored answer through
 * GetResult and shows the form only when none is stored. Both buttons go through
 * SetResultAndClose, which writes the answer through SetResult only when the checkbox is ticked. A
 * timer started at construction calls FlashForm.Flashing once, about half a second after the form
 * is created.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using Microsoft.Win32;
using CalnoRix.Controls.Transparent;
using CalnoRix.General;
using paConsole.UI.Properties;

namespace paConsole.UI.Dialogs
{
    public class frmAutoConnect : MetroForm
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER, opened by both GetResult and SetResult.
        /// </summary>
        public static readonly string KEEP_CONNECT_KEY = "SOFTWARE\\CalnoRix\\ZalriVio\\Console";
        /// <summary>
        /// Value name that holds the remembered answer as an integer DialogResult.
        /// </summary>
        public static readonly string KEEP_CONNECT_VALUE = "IsKeepConnectDontShow";

        private IContainer components;
        private Panel panel1;
        private LabelX lblText;
        private PanelEx panel2;
        private PictureBox pictureBox1;
        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private ButtonX btnNo;
        private PanelEx panelEx1;
        private Timer timer1;
        private ButtonX btnYes;
        private CheckBoxX cbDontShowAgain;

        public frmAutoConnect()
        {
            InitializeComponent();
            this.pictureBox1.Image = Resources.Information.ToBitmap();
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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAutoConnect));
            this.panel1 = new Panel();
            this.cbDontShowAgain = new CheckBoxX();
            this.lblText = new LabelX();
            this.panel2 = new PanelEx();
            this.pictureBox1 = new PictureBox();
            this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(this.components);
            this.btnYes = new ButtonX();
            this.btnNo = new ButtonX();
            this.panelEx1 = new PanelEx();
            this.timer1 = new Timer(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(211, 211, 211);
            this.panel1.Controls.Add(this.cbDontShowAgain);
            this.panel1.Controls.Add(this.lblText);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.ForeColor = Color.Black;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(514, 161);
            this.panel1.TabIndex = 1;
            // 
            // cbDontShowAgain
            // 
            this.cbDontShowAgain.BackColor = Color.White;
            this.cbDontShowAgain.BackgroundStyle.CornerType = eCornerType.Square;
            this.cbDontShowAgain.FocusCuesEnabled = false;
            this.cbDontShowAgain.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cbDontShowAgain.ForeColor = Color.Black;
            this.cbDontShowAgain.Location = new Point(73, 132);
            this.cbDontShowAgain.Name = "cbDontShowAgain";
            this.cbDontShowAgain.Size = new Size(215, 23);
            this.cbDontShowAgain.Style = (eDotNetBarStyle)8;
            this.cbDontShowAgain.TabIndex = 0;
            this.cbDontShowAgain.Text = "Do not show this dialog again";
            // 
            // lblText
            // 
            this.lblText.BackColor = Color.White;
            this.lblText.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = Color.Black;
            this.lblText.Location = new Point(73, 0);
            this.lblText.Name = "lblText";
            this.lblText.PaddingRight = 1;
            this.lblText.PaddingTop = 20;
            this.lblText.Size = new Size(441, 161);
            this.lblText.TabIndex = 2;
            this.lblText.Text = resources.GetString("lblText.Text");
            this.lblText.TextLineAlignment = StringAlignment.Near;
            this.lblText.WordWrap = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(73, 161);
            this.panel2.Style.BackColor1.Color = Color.White;
            this.panel2.Style.BackColor2.Color = Color.White;
            this.panel2.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.ForeColor = Color.Black;
            this.pictureBox1.Location = new Point(10, 14);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(53, 59);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 6;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 123F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 79F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnYes, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnNo, 4, 0);
            this.transparentTableLayoutPanel1.Dock = DockStyle.Fill;
            this.transparentTableLayoutPanel1.ForeColor = Color.Black;
            this.transparentTableLayoutPanel1.Location = new Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new Size(514, 25);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // btnYes
            // 
            this.btnYes.AccessibleRole = AccessibleRole.PushButton;
            this.btnYes.ColorTable = (eButtonColor)3;
            this.btnYes.Dock = DockStyle.Right;
            this.btnYes.Location = new Point(340, 3);
            this.btnYes.Name = "btnYes";
            this.btnYes.Padding = new Padding(3, 0, 3, 0);
            this.btnYes.Size = new Size(74, 19);
            this.btnYes.Style = (eDotNetBarStyle)8;
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "&Yes";
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.AccessibleRole = AccessibleRole.PushButton;
            this.btnNo.ColorTable = (eButtonColor)3;
            this.btnNo.Dock = DockStyle.Right;
            this.btnNo.Location = new Point(428, 3);
            this.btnNo.Name = "btnNo";
            this.btnNo.Padding = new Padding(3, 0, 3, 0);
            this.btnNo.Size = new Size(73, 19);
            this.btnNo.Style = (eDotNetBarStyle)8;
            this.btnNo.TabIndex = 1;
            this.btnNo.Text = "&No";
            this.btnNo.Click += new EventHandler(this.button_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = (eDotNetBarStyle)8;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Dock = DockStyle.Bottom;
            this.panelEx1.Location = new Point(0, 161);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(514, 25);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // frmAutoConnect
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(514, 186);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutoConnect";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Keep Connected Functionality";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public static DialogResult ShowKeepConnected()
        {
            try
            {
                var dialogRes = GetResult();

                // A stored Yes (6) comes back as No (7), while a stored No is returned unchanged.
                if (dialogRes == DialogResult.Yes)  // Revert answer
                    dialogRes = DialogResult.No;
                // None (0) means no stored answer, whether the key or value is missing or reading
                // failed, so the dialog is shown.
                if (dialogRes != DialogResult.None)    // Result Already exist
                    return dialogRes;

                using (frmAutoConnect frm = new frmAutoConnect())
                {
                    // Returns the result set by SetResultAndClose; closing through the title bar
                    // gives Cancel, which is never stored.
                    return frm.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Error during show frmAutoConnect dialog. ", exc);
            }
        }

        private static DialogResult GetResult()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEEP_CONNECT_KEY))
                {
                    if (key != null)
                    {
                        // A missing value defaults to 0, which is None; a non-numeric value makes
                        // Convert throw, and the catch below turns that into None.
                        int val = Convert.ToInt32(key.GetValue(KEEP_CONNECT_VALUE, (int)DialogResult.None));
                        return (DialogResult) val;
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error during GetResult for IsAutoConnectDontShow. " + sxDebug.GetRecursiveException(exc));
            }
            return DialogResult.None;
        }

        private void SetResult(DialogResult result)
        {
            try
            {
                // CreateSubKey opens the key or creates it, so the first save also works.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEEP_CONNECT_KEY))
                {
                    key.SetValue(KEEP_CONNECT_VALUE, (int)result, RegistryValueKind.DWord);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error during SetResult for IsAutoConnectDontShow. " + sxDebug.GetRecursiveException(exc));
            }
        }

        private void button_Click(object sender, EventArgs e)
        {
            SetResultAndClose(DialogResult.No);
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            SetResultAndClose(DialogResult.Yes);
        }

        private void SetResultAndClose(DialogResult res)
        {
            // Set before Close so that ShowDialog returns this value.
            this.DialogResult = res;
            // If the box is unticked, the answer applies to this call only.
            if (cbDontShowAgain.Checked)
                SetResult(this.DialogResult);
            Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            FlashForm.Flashing(this);
            // Turning the timer off after the first tick makes the flash happen once.
            timer1.Enabled = false;
        }
    }
}
