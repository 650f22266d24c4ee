/*
 * Shows a borderless, half-transparent, centred busy window with a spinner and an "Applying
 * Changes..." caption while changes are applied. Init starts the spinner and a 5000 ms timer whose
 * first tick reveals a "This may take a few minutes." label. Any close request is cancelled by
 * OnClosing unless it comes through ManagedClose, which raises the permission flag around its own
 * Close call. After that, isClosed makes later ManagedClose calls and timer ticks do nothing but
 * log.
 */
using System;
using System.ComponentModel;
using CalnoRix.General;
using System.Reflection;
using System.Windows.Forms;
namespace paConsole.UI {
  public class CommitChangesDialog : Form {
    /// <summary>
    /// Only true during ManagedClose's Close call; OnClosing cancels every other close attempt.
    /// </summary>
    private bool isReadyToClose;
    private bool isClosed;
    private IContainer components;
    private Label lblTooLong;
    private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
    private Label lblApply;
    private Timer tmrTooLong;
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public CommitChangesDialog() {
      InitializeComponent();
    }

    public void Init() {
      CommitChangesDialog.log.Debug("CommitChangesDialog - init");
      this.circularProgress1.IsRunning = true;
      this.tmrTooLong.Start();
    }

    /// <summary>
    /// Hides without closing, so isClosed stays false and ManagedClose can still close the form
    /// later.
    /// </summary>
    public void Stop() {
      this.tmrTooLong.Stop();
      this.Hide();
    }

    public void ManagedClose() {
      CommitChangesDialog.log.Debug("CommitChangesDialog - ManagedClose");
      if (this.isClosed) {
        CommitChangesDialog.log.Debug("CommitChangesDialog - ManagedClose - isClosed");
      } else {
        try {
          this.isReadyToClose = true;
          // Set before Close, so a repeat call is skipped even when Close throws.
          this.isClosed = true;
          this.Close();
          CommitChangesDialog.log.Debug("CommitChangesDialog - ManagedClose - Closed");
        } catch (Exception ex) {
          CommitChangesDialog.log.Error((object) "CommitChangesDialog - Failed on ManagedClose", ex);
          System.Diagnostics.Trace.WriteLine("Error " + sxDebug.GetRecursiveException(ex));
        } finally {
          // Cleared in finally, so any later close attempt is cancelled again.
          this.isReadyToClose = false;
        }
      }
    }

    protected override void OnClosing(CancelEventArgs e) {
      base.OnClosing(e);
      if (!this.isReadyToClose) {
        e.Cancel = true;
      }
    }

    private void tmrTooLong_Tick(object sender, EventArgs e) {
      CommitChangesDialog.log.Debug("CommitChangesDialog - too long");
      if (this.isClosed) {
        CommitChangesDialog.log.Debug("CommitChangesDialog - Skipping too long label due to closed state");
      } else {
        this.DisplayTooLoadLabel();
      }
      // Stopping here makes the timer one-shot: the label can appear at most once per Init.
      this.tmrTooLong.Stop();
    }

    private void DisplayTooLoadLabel() {
      if (sxGeneralHelper.QueueSafeInvoke((Control) this, new object[0]))
        return;
      this.lblTooLong.Visible = true;
      this.Invalidate();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = (IContainer) new System.ComponentModel.Container();
      this.lblTooLong = new Label();
      this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
      this.lblApply = new Label();
      this.tmrTooLong = new Timer(this.components);
      this.SuspendLayout();
      this.lblTooLong.BackColor = System.Drawing.Color.Transparent;
      this.lblTooLong.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
      this.lblTooLong.Location = new System.Drawing.Point(0, 138);
      this.lblTooLong.Name = "lblTooLong";
      this.lblTooLong.Size = new System.Drawing.Size(215, 23);
      this.lblTooLong.TabIndex = 3;
      this.lblTooLong.Text = "This may take a few minutes.";
      this.lblTooLong.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblTooLong.Visible = false;
      this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
      this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.circularProgress1.FocusCuesEnabled = false;
      this.circularProgress1.Location = new System.Drawing.Point(0, 38);
      this.circularProgress1.Name = "circularProgress1";
      this.circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
      this.circularProgress1.Size = new System.Drawing.Size(215, 64);
      this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
      this.circularProgress1.TabIndex = 2;
      this.circularProgress1.Value = 100;
      this.lblApply.BackColor = System.Drawing.Color.Transparent;
      this.lblApply.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
      this.lblApply.Location = new System.Drawing.Point(0, 105);
      this.lblApply.Name = "lblApply";
      this.lblApply.Size = new System.Drawing.Size(215, 33);
      this.lblApply.TabIndex = 4;
      this.lblApply.Text = "Applying Changes...";
      this.lblApply.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.tmrTooLong.Interval = 5000;
      this.tmrTooLong.Tick += new EventHandler(this.tmrTooLong_Tick);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(215, 215);
      this.Controls.Add((Control) this.lblApply);
      this.Controls.Add((Control) this.lblTooLong);
      this.Controls.Add((Control) this.circularProgress1);
      this.DoubleBuffered = true;
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "CommitChangesDialog";
      this.Opacity = 0.5;
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "CommitChangesDialog";
      this.ResumeLayout(false);
    }
  }
}
