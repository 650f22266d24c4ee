/*
 * Shows a borderless, half-transparent 215×215 wait form with a dot spinner and "Please Wait...".
 * Init starts the spinner and a one-second timer. After one second the form adds "This may take a
 * while.". Stop hides the form without closing it. Every close attempt is cancelled except the one
 * made inside ManagedClose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.General;

namespace paConsole.UI
{
    public class WaitSpinnerDialog : Form
    {
        /// <summary>
        /// _allowClose is true only while ManagedClose calls Close. _disposed makes every later
        /// ManagedClose call do nothing.
        /// </summary>
        bool _allowClose, _disposed;
        private IContainer components;
        private Label lblTooLong;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        private Label lblApply;
        private Timer _spinnerTimer;

        public WaitSpinnerDialog()
        {
            InitializeComponent();
        }

        public void Init()
        {
            circularProgress1.IsRunning = true;
            _spinnerTimer.Start();
        }

        public void Stop()
        {
            _spinnerTimer.Stop();
            Hide();
        }

        public void ManagedClose()
        {
            if (_disposed)
                return;
            try
            {
                _allowClose = true;
                // Set before Close, so any call back into ManagedClose during closing returns at
                // once.
                _disposed = true;
                this.Close();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error " + sxDebug.GetRecursiveException(e));
            }
            finally
            {
                // Reset even after a failure, so later close attempts are cancelled again.
                _allowClose = false;
            }
        }


        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if(!_allowClose)
                e.Cancel = true;
        }

        /// <summary>
        /// Fires once: it shows the hint label and then stops the timer, so the 1000 ms interval
        /// does not repeat.
        /// </summary>
        private void Tmr1_Tick(object sender, EventArgs e)
        {
            lblTooLong.Visible = true;
            Invalidate();
            _spinnerTimer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            lblTooLong = new Label();
            circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            lblApply = new Label();
            _spinnerTimer = new Timer(components);
            SuspendLayout();

            lblTooLong.BackColor = Color.Transparent;
            lblTooLong.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTooLong.Location = new Point(0, 138);
            lblTooLong.Name = "lblTooLong";
            lblTooLong.Size = new Size(215, 23);
            lblTooLong.TabIndex = 3;
            lblTooLong.Text = "This may take a while.";
            lblTooLong.TextAlign = ContentAlignment.MiddleCenter;
            lblTooLong.Visible = false;

            circularProgress1.BackColor = Color.Transparent;
            circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            circularProgress1.FocusCuesEnabled = false;
            circularProgress1.Location = new Point(0, 38);
            circularProgress1.Name = "circularProgress1";
            circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            circularProgress1.Size = new Size(215, 64);
            circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            circularProgress1.TabIndex = 2;
            circularProgress1.Value = 100;

            lblApply.BackColor = Color.Transparent;
            lblApply.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblApply.Location = new Point(0, 105);
            lblApply.Name = "lblApply";
            lblApply.Size = new Size(215, 33);
            lblApply.TabIndex = 4;
            lblApply.Text = "Please Wait...";
            lblApply.TextAlign = ContentAlignment.MiddleCenter;

            _spinnerTimer.Interval = 1000;
            _spinnerTimer.Tick += new EventHandler(Tmr1_Tick);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(215, 215);
            Controls.Add(lblApply);
            Controls.Add(lblTooLong);
            Controls.Add(circularProgress1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "WaitSpinnerDialog";
            Opacity = 0.5;
            ResumeLayout(false);
        }
    }
}
