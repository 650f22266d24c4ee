/*
 * Shows an evaluation-mode banner whose label, icon and background all route clicks to one event.
 */
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI
{
  public class ucEvaluationModeAlert : UserControl
  {
    private IContainer components = null;
    private LabelX lblText;
    private PictureBox picBox;

    public event EventHandler RegisterToZalriVioClicked;

    public ucEvaluationModeAlert() => this.InitializeComponent();

    /// <summary>
    /// Forwards with this control as sender and empty args, so handlers see the banner whichever
    /// part was clicked; no-op without subscribers.
    /// </summary>
    private void OnEvaluationModeAlertClicked(object sender, EventArgs e) => this.RegisterToZalriVioClicked?.Invoke(this, EventArgs.Empty);

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lblText = new LabelX();
      this.picBox = new PictureBox();
      ((ISupportInitialize) this.picBox).BeginInit();
      this.SuspendLayout();
      this.lblText.BackColor = Color.Transparent;
      this.lblText.BackgroundStyle.Class = "";
      this.lblText.BackgroundStyle.CornerType = eCornerType.Square;
      this.lblText.Dock = DockStyle.Left;
      this.lblText.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.lblText.Location = new Point(32, 0);
      this.lblText.Name = "lblText";
      this.lblText.Size = new Size(554, 25);
      this.lblText.TabIndex = 5;
      this.lblText.Text = "You are in Evaluation Mode. Click here to get your free license now. {0} days left";
      this.lblText.Click += new EventHandler(this.OnEvaluationModeAlertClicked);
      this.picBox.Dock = DockStyle.Left;
      this.picBox.Image = Properties.Resources.Evaluation_icon;
      this.picBox.Location = new Point(0, 0);
      this.picBox.Name = "picBox";
      this.picBox.Padding = new Padding(4, 4, 0, 0);
      this.picBox.Size = new Size(32, 25);
      this.picBox.TabIndex = 4;
      this.picBox.TabStop = false;
      this.picBox.Click += new EventHandler(this.OnEvaluationModeAlertClicked);
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.FromArgb(byte.MaxValue, byte.MaxValue, 128);
      this.Controls.Add(this.lblText);
      this.Controls.Add(this.picBox);
      this.Cursor = Cursors.Hand;
      this.Name = "ucEvaluationModeAlert";
      this.Size = new Size(740, 25);
      this.Click += new EventHandler(this.OnEvaluationModeAlertClicked);
      ((ISupportInitialize) this.picBox).EndInit();
      this.ResumeLayout(false);
    }
  }
}
