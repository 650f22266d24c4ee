/*
 * A modal dialog that shows download and unzip progress, with a caption giving the estimated time
 * left. Every public updater first calls sxGeneralHelper.QueueSafeInvoke with its arguments and
 * returns at once when that call reports true. Otherwise it updates the progress bar or label
 * directly. The time estimate measures elapsed time from the moment the dialog was constructed.
 */
namespace ZalriVio.WCFConnector.Engines
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using CalnoRix.Agent.Messages;
	using CalnoRix.Configuration;
	using CalnoRix.LogParser;
	using CalnoRix.Common;
	using CalnoRix.Common.Dictionaries;
	using CalnoRix.Agent.Messages.CalnoRixService;
	using DevComponents.DotNetBar.Controls;
	using System.Data.OleDb;
	using CalnoRix.Management;
	using CalnoRix.Common.ContentTypes;
	using CalnoRix.General;
	using DevComponents.DotNetBar;

	/// <summary>
	/// Shows the download progress of a new version
	/// </summary>
	public class DownloadDialog : Office2007Form, IDownloadDialog
	{
		/// <summary>
		/// Set only in the constructor, so every estimate counts time from construction, including
		/// time before the dialog is shown.
		/// </summary>
		DateTime _startTime;

		private System.ComponentModel.IContainer components = null;
		private DevComponents.DotNetBar.Controls.ProgressBarX prgsBarProgress;
		private DevComponents.DotNetBar.LabelX lblProgress;
		private DevComponents.DotNetBar.PanelEx panelEx1;

		/// <summary>
		/// Default CTOR
		/// </summary>
		public DownloadDialog()
			: base()
		{
			InitializeComponent();

			// Runs after InitializeComponent because lblProgress must already exist, and it
			// replaces the designer's label text.
			this.Caption = "Downloading New Version";
			_startTime = DateTime.Now;
		}

		/// <summary>
		/// Gets or sets the progress bar value
		/// </summary>
		public int Progress
		{
			get
			{
				return this.prgsBarProgress.Value;
			}
			set
			{
				this.prgsBarProgress.Value = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.lblProgress.Text;
			}
			set
			{
				this.lblProgress.Text = value;
			}
		}

		/// <summary>
		/// Sets progress bar to new value
		/// </summary>
		/// <param name="percentage">New progress bar value</param>
		public void ProgressChanged(double percentage)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { percentage }))
			{
				return;
			}

			// The cast truncates, so 42.9 sets the bar to 42.
			this.Progress = (int)percentage;

			TimeSpan currentProgressTime = DateTime.Now.Subtract(this._startTime);
			double totalMillisecondsCurrent = currentProgressTime.TotalMilliseconds;
			double totalProgress = percentage / 100;
			// At zero percent the division is skipped and the caption stays unchanged. Example: 25
			// after 30000 ms gives 30000 / 0.25 - 30000 = 90000 ms, shown as "1 minutes, 30
			// seconds".
			if (totalProgress != 0)
			{
				TimeSpan estimatedTimeSpan = TimeSpan.FromMilliseconds((totalMillisecondsCurrent / totalProgress) - totalMillisecondsCurrent);
				string estimatedTimeString = string.Format("Estimated time left: {0}", this.toPrettyFormat(estimatedTimeSpan));
				this.Caption = estimatedTimeString;
			}
		}

		private string toPrettyFormat(TimeSpan span)
		{
			// Zero-valued parts are omitted and milliseconds are dropped, so a span under one
			// second yields an empty string.
			string pretty = string.Format
				(
					"{0}{1}{2}{3}",
					span.Days > 0 ? $"{span.Days:0} days, " : string.Empty,
					span.Hours > 0 ? $"{span.Hours:0} hours, " : string.Empty,
					span.Minutes > 0 ? $"{span.Minutes:0} minutes, " : string.Empty,
					span.Seconds > 0 ? $"{span.Seconds:0} seconds" : string.Empty
				);

			// Removes the trailing separator when seconds are zero, so "2 minutes, " becomes "2
			// minutes".
			if (pretty.EndsWith(", "))

				pretty = pretty.Substring(0, pretty.Length - 2);

			return pretty;
		}

		public void CloseDownloadDialog()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { }))
			{
				return;
			}

			this.Close();
		}

		public void CaptionChanged(string caption)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { caption }))
			{
				return;
			}

			this.Caption = caption;
		}

		public DialogResult ShowDownloadDialog()
		{
			return this.ShowDialog();
		}

		public bool IsDisposing
		{
			get
			{
				return this.Disposing;
			}
		}

		/// <summary>
		/// Resets the progress when unzipping starts.
		/// </summary>
		public void StartUnzipFile()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { }))
			{
				return;
			}

			// Only the bar resets; _startTime is kept, so later estimates still include the
			// download time.
			this.Progress = 0;
		}

		/// <summary>
		/// Disposes this instance
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The bar and label sit in a panel that fills the form. ControlBox is false, so the title
		/// bar has no close button.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadDialog));
			this.prgsBarProgress = new DevComponents.DotNetBar.Controls.ProgressBarX();
			this.lblProgress = new DevComponents.DotNetBar.LabelX();
			this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
			this.panelEx1.SuspendLayout();
			this.SuspendLayout();
			// 
			// prgsBarProgress
			// 
			this.prgsBarProgress.BackgroundStyle.Class = "";
			this.prgsBarProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.prgsBarProgress.Location = new System.Drawing.Point(10, 10);
			this.prgsBarProgress.Name = "prgsBarProgress";
			this.prgsBarProgress.Size = new System.Drawing.Size(351, 23);
			this.prgsBarProgress.TabIndex = 0;
			this.prgsBarProgress.Text = "progressBarX1";
			// 
			// lblProgress
			// 
			this.lblProgress.BackgroundStyle.Class = "";
			this.lblProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblProgress.Location = new System.Drawing.Point(10, 39);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(351, 15);
			this.lblProgress.TabIndex = 1;
			this.lblProgress.Text = "Downloading files...";
			// 
			// panelEx1
			// 
			this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panelEx1.Controls.Add(this.prgsBarProgress);
			this.panelEx1.Controls.Add(this.lblProgress);
			this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx1.Location = new System.Drawing.Point(0, 0);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Size = new System.Drawing.Size(375, 68);
			this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx1.Style.GradientAngle = 90;
			this.panelEx1.TabIndex = 2;
			// 
			// DownloadDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(375, 68);
			this.ControlBox = false;
			this.Controls.Add(this.panelEx1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Downloading New Version";
			this.panelEx1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
