/*
 * Edits a weekly schedule through seven day controls, one per weekday, plus one shared week
 * interval. The interval is kept in m_iFrequency and passed to every day control, both on load
 * through SetDay and whenever WeekInterval is set. A host fills the control from an sxSchedWeekly
 * with LoadSchedule and reads it back through Schedule. Every day control's Changed event, and a
 * successful "Set for all" apply, are raised again as ScheduleChanged so the host can react.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix;
using CalnoRix.Controls;
using CalnoRix.Controls.Schedule;
using CalnoRix.Controls.Schedule.SubControls;
using CalnoRix.Controls.Transparent;
namespace Scheduling
{
	internal class WeeklyScheduleControl : UserControl
	{
		public WeeklyScheduleControl()
		{
			this.InitializeComponent();
			// The shared picker shows only a 24-hour hour and minute, and its Text is what
			// btnApply_Click copies into each day.
			this.dateTimeInputAll.CustomFormat = "HH:mm";
			this.dateTimeInputAll.Format = DateTimePickerFormat.Custom;
		}

		public event EventHandler ScheduleChanged;

		/// <summary>
		/// Copies the shared time text into the checked days only, and unchecked days keep their
		/// own times. Blank or whitespace text shows a message and changes nothing, and
		/// ScheduleChanged is not raised in that case.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(this.dateTimeInputAll.Text.ToString()))
				{
					DevComponents.DotNetBar.MessageBoxEx.Show(this, "The value can't be empty.", base.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, true);
				}
				else
				{
					if (this.ucDaySunday.IsDayChecked)
					{
						this.ucDaySunday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDayMonday.IsDayChecked)
					{
						this.ucDayMonday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDayTuesday.IsDayChecked)
					{
						this.ucDayTuesday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDayWednesday.IsDayChecked)
					{
						this.ucDayWednesday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDayThursday.IsDayChecked)
					{
						this.ucDayThursday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDayFriday.IsDayChecked)
					{
						this.ucDayFriday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					if (this.ucDaySaturday.IsDayChecked)
					{
						this.ucDaySaturday.TimeText = this.dateTimeInputAll.Text.ToString();
					}
					// Raised once after all the checked days are updated, even when no day was
					// checked.
					if (this.ScheduleChanged != null)
					{
						this.ScheduleChanged(this, null);
					}
				}
			}
			catch (Exception ex)
			{
				// The new exception carries only the inner message, appended to its own text after
				// a line break.
				throw new Exception("An unexpected error occurred while trying to set the time for all days." + Environment.NewLine + ex.Message);
			}
		}

		/// <summary>
		/// Uses m_iFrequency as it stands at load time, so a WeekInterval set before the control
		/// loads is passed to SetDay, and otherwise the default of 1 is used.
		/// </summary>
		private void ucWeeklySchedule_Load(object sender, EventArgs e)
		{
			this.ucDaySunday.SetDay(DayOfWeek.Sunday, this.m_iFrequency);
			this.ucDayMonday.SetDay(DayOfWeek.Monday, this.m_iFrequency);
			this.ucDayTuesday.SetDay(DayOfWeek.Tuesday, this.m_iFrequency);
			this.ucDayWednesday.SetDay(DayOfWeek.Wednesday, this.m_iFrequency);
			this.ucDayThursday.SetDay(DayOfWeek.Thursday, this.m_iFrequency);
			this.ucDayFriday.SetDay(DayOfWeek.Friday, this.m_iFrequency);
			this.ucDaySaturday.SetDay(DayOfWeek.Saturday, this.m_iFrequency);
		}

		/// <summary>
		/// Write-only, and the stored value is used by Schedule and by SetDay at load time. Each
		/// day's Interval is updated at once, so a change after load also reaches the days.
		/// </summary>
		internal int WeekInterval
		{
			set
			{
				this.m_iFrequency = value;
				this.upFrequency_ValueChanged(value);
			}
		}

		/// <summary>
		/// Each read builds a new sxSchedWeekly, with the day selections ordered Sunday to
		/// Saturday.
		/// </summary>
		internal sxSchedWeekly Schedule
		{
			get
			{
				return new sxSchedWeekly(this.m_iFrequency, new sxDay[]
				{
					this.ucDaySunday.Selection,
					this.ucDayMonday.Selection,
					this.ucDayTuesday.Selection,
					this.ucDayWednesday.Selection,
					this.ucDayThursday.Selection,
					this.ucDayFriday.Selection,
					this.ucDaySaturday.Selection
				});
			}
		}

		internal void ClearAllDays()
		{
			this.ucDaySunday.ValidateTime();
			this.ucDayMonday.ValidateTime();
			this.ucDayTuesday.ValidateTime();
			this.ucDayWednesday.ValidateTime();
			this.ucDayThursday.ValidateTime();
			this.ucDayFriday.ValidateTime();
			this.ucDaySaturday.ValidateTime();
		}

		private void upFrequency_ValueChanged(int i)
		{
			this.ucDaySunday.Interval = i;
			this.ucDayMonday.Interval = i;
			this.ucDayTuesday.Interval = i;
			this.ucDayWednesday.Interval = i;
			this.ucDayThursday.Interval = i;
			this.ucDayFriday.Interval = i;
			this.ucDaySaturday.Interval = i;
		}

		/// <summary>
		/// Only entries with Selected set are applied, and a control whose day is unselected or
		/// absent keeps its earlier content. A day value outside Sunday to Saturday matches no
		/// branch and is skipped. If two entries name the same day, SetData is called for each of
		/// them in list order.
		/// </summary>
		internal void LoadSchedule(sxSchedWeekly sxWeekly)
		{
			try
			{
				foreach (sxDay sxDay in sxWeekly.lDays)
				{
					if (sxDay.Selected)
					{
						DayOfWeek eDay = sxDay.eDay;
						if (eDay != DayOfWeek.Sunday)
						{
							if (eDay != DayOfWeek.Monday)
							{
								if (eDay != DayOfWeek.Tuesday)
								{
									if (eDay != DayOfWeek.Wednesday)
									{
										if (eDay != DayOfWeek.Thursday)
										{
											if (eDay != DayOfWeek.Friday)
											{
												if (eDay == DayOfWeek.Saturday)
												{
													this.ucDaySaturday.SetData(sxDay);
												}
											}
											else
											{
												this.ucDayFriday.SetData(sxDay);
											}
										}
										else
										{
											this.ucDayThursday.SetData(sxDay);
										}
									}
									else
									{
										this.ucDayWednesday.SetData(sxDay);
									}
								}
								else
								{
									this.ucDayTuesday.SetData(sxDay);
								}
							}
							else
							{
								this.ucDayMonday.SetData(sxDay);
							}
						}
						else
						{
							this.ucDaySunday.SetData(sxDay);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike btnApply_Click, this keeps the original exception as the inner exception.
				throw new Exception("An error occurred while trying to init the ucWeekly with data.", ex);
			}
		}

		/// <summary>
		/// Sets the shared picker to DateTime.MinValue and clears every day, without raising
		/// ScheduleChanged.
		/// </summary>
		internal void ResetAllTimes()
		{
			this.dateTimeInputAll.Value = DateTime.MinValue;
			this.ucDaySunday.Clear();
			this.ucDayMonday.Clear();
			this.ucDayTuesday.Clear();
			this.ucDayWednesday.Clear();
			this.ucDayThursday.Clear();
			this.ucDayFriday.Clear();
			this.ucDaySaturday.Clear();
		}

		/// <summary>
		/// All seven day handlers do the same thing: they raise ScheduleChanged with this control
		/// as the sender and null arguments.
		/// </summary>
		private void ucDaySunday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDayMonday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDayTuesday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDayWednesday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDayThursday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDayFriday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		private void ucDaySaturday_OnControlChanged(object sender, EventArgs e)
		{
			if (this.ScheduleChanged != null)
			{
				this.ScheduleChanged(this, null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The grid has six columns, alternating between a fixed 65 px and 33.3 percent. Each day
		/// control spans two columns, with Sunday to Tuesday in column 0, Wednesday to Friday in
		/// column 2 and Saturday in column 4. Row 0 holds the label, the shared picker and Apply.
		/// The day Changed events and Load are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel();
			this.lblSetForAll = new DevComponents.DotNetBar.LabelX();
			this.btnApply = new DevComponents.DotNetBar.ButtonX();
			this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
			this.dateTimeInputAll = new ucNullableDateTimePicker();
			this.ucDaySunday = new DayScheduleControl();
			this.ucDayMonday = new DayScheduleControl();
			this.ucDayTuesday = new DayScheduleControl();
			this.ucDayWednesday = new DayScheduleControl();
			this.ucDayThursday = new DayScheduleControl();
			this.ucDayFriday = new DayScheduleControl();
			this.ucDaySaturday = new DayScheduleControl();
			this.transparentTableLayoutPanel1.SuspendLayout();
			this.panelEx1.SuspendLayout();
			base.SuspendLayout();
			this.transparentTableLayoutPanel1.BackColor = Color.Gainsboro;
			this.transparentTableLayoutPanel1.ColumnCount = 6;
			int num = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65f));
			int num2 = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
			int num3 = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65f));
			int num4 = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
			int num5 = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65f));
			int num6 = this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
			this.transparentTableLayoutPanel1.Controls.Add(this.dateTimeInputAll, 1, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.lblSetForAll, 0, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.btnApply, 2, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDaySunday, 0, 1);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDayMonday, 0, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDayTuesday, 0, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDayWednesday, 2, 1);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDayThursday, 2, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDayFriday, 2, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucDaySaturday, 4, 1);
			this.transparentTableLayoutPanel1.Dock = DockStyle.Fill;
			this.transparentTableLayoutPanel1.Location = new Point(0, 0);
			this.transparentTableLayoutPanel1.Name = "tableLayoutPanel1";
			this.transparentTableLayoutPanel1.RowCount = 4;
			this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			int num7 = this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			int num8 = this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			this.transparentTableLayoutPanel1.Size = new Size(461, 135);
			this.transparentTableLayoutPanel1.TabIndex = 0;
			this.lblSetForAll.Dock = DockStyle.Top;
			this.lblSetForAll.Location = new Point(3, 3);
			this.lblSetForAll.Name = "lblSetForAll";
			this.lblSetForAll.Size = new Size(59, 14);
			this.lblSetForAll.TabIndex = 0;
			this.lblSetForAll.Text = "Set for all";
			this.btnApply.AccessibleRole = AccessibleRole.PushButton;
			this.btnApply.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnApply.Dock = DockStyle.Fill;
			this.btnApply.Location = new Point(156, 3);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new Size(59, 24);
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new EventHandler(this.btnApply_Click);
			this.panelEx1.CanvasColor = Color.Transparent;
			this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
			this.panelEx1.Dock = DockStyle.Fill;
			this.panelEx1.Location = new Point(0, 0);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Size = new Size(461, 135);
			this.panelEx1.Style.Alignment = StringAlignment.Center;
			this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx1.Style.GradientAngle = 90;
			this.panelEx1.TabIndex = 1;
			this.dateTimeInputAll.Dock = DockStyle.Fill;
			this.dateTimeInputAll.Location = new Point(68, 3);
			this.dateTimeInputAll.Name = "dateTimeInputAll";
			this.dateTimeInputAll.ShowUpDown = true;
			this.dateTimeInputAll.Size = new Size(82, 20);
			this.dateTimeInputAll.TabIndex = 10;
			this.dateTimeInputAll.Value = new DateTime(2009, 5, 28, 9, 38, 52, 862);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDaySunday, 2);
			this.ucDaySunday.Dock = DockStyle.Fill;
			this.ucDaySunday.Location = new Point(3, 33);
			this.ucDaySunday.Name = "ucDaySunday";
			this.ucDaySunday.Size = new Size(147, 24);
			this.ucDaySunday.TabIndex = 3;
			this.ucDaySunday.Changed += new EventHandler(this.ucDaySunday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDayMonday, 2);
			this.ucDayMonday.Dock = DockStyle.Fill;
			this.ucDayMonday.Location = new Point(3, 63);
			this.ucDayMonday.Name = "ucDayMonday";
			this.ucDayMonday.Size = new Size(147, 24);
			this.ucDayMonday.TabIndex = 6;
			this.ucDayMonday.Changed += new EventHandler(this.ucDayMonday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDayTuesday, 2);
			this.ucDayTuesday.Dock = DockStyle.Fill;
			this.ucDayTuesday.Location = new Point(3, 93);
			this.ucDayTuesday.Name = "ucDayTuesday";
			this.ucDayTuesday.Size = new Size(147, 39);
			this.ucDayTuesday.TabIndex = 7;
			this.ucDayTuesday.Changed += new EventHandler(this.ucDayTuesday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDayWednesday, 2);
			this.ucDayWednesday.Dock = DockStyle.Fill;
			this.ucDayWednesday.Location = new Point(156, 33);
			this.ucDayWednesday.Name = "ucDayWednesday";
			this.ucDayWednesday.Size = new Size(147, 24);
			this.ucDayWednesday.TabIndex = 4;
			this.ucDayWednesday.Changed += new EventHandler(this.ucDayWednesday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDayThursday, 2);
			this.ucDayThursday.Dock = DockStyle.Fill;
			this.ucDayThursday.Location = new Point(156, 63);
			this.ucDayThursday.Name = "ucDayThursday";
			this.ucDayThursday.Size = new Size(147, 24);
			this.ucDayThursday.TabIndex = 8;
			this.ucDayThursday.Changed += new EventHandler(this.ucDayThursday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDayFriday, 2);
			this.ucDayFriday.Dock = DockStyle.Fill;
			this.ucDayFriday.Location = new Point(156, 93);
			this.ucDayFriday.Name = "ucDayFriday";
			this.ucDayFriday.Size = new Size(147, 39);
			this.ucDayFriday.TabIndex = 9;
			this.ucDayFriday.Changed += new EventHandler(this.ucDayFriday_OnControlChanged);
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucDaySaturday, 2);
			this.ucDaySaturday.Dock = DockStyle.Fill;
			this.ucDaySaturday.Location = new Point(309, 33);
			this.ucDaySaturday.Name = "ucDaySaturday";
			this.ucDaySaturday.Size = new Size(149, 24);
			this.ucDaySaturday.TabIndex = 5;
			this.ucDaySaturday.Changed += new EventHandler(this.ucDaySaturday_OnControlChanged);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.panelEx1);
			base.Name = "ucWeekly";
			base.Size = new Size(461, 135);
			base.Load += new EventHandler(this.ucWeeklySchedule_Load);
			this.transparentTableLayoutPanel1.ResumeLayout(false);
			this.panelEx1.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Starts at 1 and changes only through WeekInterval.
		/// </summary>
		private int m_iFrequency = 1;

		private IContainer components;

		private TransparentTableLayoutPanel transparentTableLayoutPanel1;

		private DevComponents.DotNetBar.LabelX lblSetForAll;

		private DevComponents.DotNetBar.ButtonX btnApply;

		private DayScheduleControl ucDaySunday;

		private DayScheduleControl ucDayWednesday;

		private DayScheduleControl ucDaySaturday;

		private DayScheduleControl ucDayMonday;

		private DayScheduleControl ucDayTuesday;

		private DayScheduleControl ucDayThursday;

		private DayScheduleControl ucDayFriday;

		private DevComponents.DotNetBar.PanelEx panelEx1;

		private ucNullableDateTimePicker dateTimeInputAll;
	}
}
