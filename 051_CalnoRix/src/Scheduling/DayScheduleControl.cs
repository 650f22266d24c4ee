/*
 * Pairs a checkbox labelled with a weekday abbreviation with a nullable time picker. Checking the
 * box enables the picker and sets it to the current time. Unchecking disables it and resets it to
 * DateTime.MinValue. Selection reports the weekday, the check state and the time. Checkbox changes
 * and picker value changes both raise Changed. Call SetDay first, or oWeekDay stays at
 * default(DayOfWeek), which is Sunday.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.Controls.Schedule;
using CalnoRix.Controls.Schedule.SubControls;
using CalnoRix.Controls.Transparent;
using DevComponents.DotNetBar.Controls;

namespace Scheduling
{
    internal class DayScheduleControl : UserControl
    {
        /// <summary>
        /// Minute step that times are rounded up to. The default of 1 accepts every minute. SetDay,
        /// MinuteInterval and Interval all write it.
        /// </summary>
        private int intPrecision = 1;
        public event EventHandler Changed;
        DayOfWeek oWeekDay;

        private IContainer components = null;
        private TransparentTableLayoutPanel tableLayoutPanel1;
        private CheckBoxX chkDay;
        private ucNullableDateTimePicker dtpTime;

        public DayScheduleControl()
        {
            InitializeComponent();
            // The custom format shows a 24-hour time such as 09:38. The picker stays disabled
            // until the day is checked.
            dtpTime.CustomFormat = "HH:mm";
            dtpTime.Format = DateTimePickerFormat.Custom;
            dtpTime.Enabled = false;
        }

        internal void SetDay(DayOfWeek cWD, int nPrecision)
        {
            oWeekDay = cWD;
            // Keeps the first three letters of the enum name, so Wednesday becomes "Wed".
            chkDay.Text = cWD.ToString().Substring(0, 3);
            intPrecision = nPrecision;
        }

        private void chkDay_CheckedChanged(object sender, EventArgs e)
        {
            if (chkDay.Checked)
            {
                dtpTime.Enabled = true;
                dtpTime.Value = DateTime.Now;
            }
            else
            {
                dtpTime.Enabled = false;
                dtpTime.Value = DateTime.MinValue;
            }

            // Raised after either branch, so listeners see both checking and unchecking.
            if (Changed != null)
                Changed(this, null);
        }

        /// <summary>
        /// Reached through ValidateTime. It steps forward one minute at a time until the minute
        /// divides evenly. With precision 15, 9:38 becomes 9:45, and 9:53 rolls over to 10:00. A
        /// precision of 0 throws DivideByZeroException.
        /// </summary>
        private void dtpTime_ValueChanged(object sender, CancelEventArgs e)
        {
            while (dtpTime.Value.Minute % intPrecision != 0)
            {
                dtpTime.Value = dtpTime.Value.AddMinutes(1);
            }
        }

        public sxDay Selection
        {
            get
            { 
                DateTime dtTime;
                // Empty text marks a cleared picker, so MinValue is reported instead of whatever
                // Value still holds.
                if (string.IsNullOrEmpty(dtpTime.Text)) dtTime = DateTime.MinValue;
                else dtTime = dtpTime.Value;
                return new sxDay(oWeekDay, chkDay.Checked, dtTime); }
        }

        internal int MinuteInterval { set { intPrecision = value; } }
        public string TimeText { set { dtpTime.Text = value; } }
        public bool IsDayChecked { get { return chkDay.Checked; } }
        internal int Interval { set { intPrecision = value; } }

        internal void ValidateTime() { dtpTime_ValueChanged(this, new CancelEventArgs()); }

        internal void SetData(sxDay oTime)
        {
            try
            {
                // The box is checked before the time is set, so the stored time replaces any
                // current time that checking put in. A value the picker rejects falls back to
                // MinValue.
                chkDay.Checked = true;
                try { dtpTime.Value = oTime.oTime; }
                catch { dtpTime.Value = DateTime.MinValue; }
            }
            catch (Exception oE) { throw new Exception("An error occurred while trying to int the data at ucDay.", oE); }
        }

        internal void Clear()
        {
            chkDay.Checked = false;
            dtpTime.Value = DateTime.MinValue;
        }

        /// <summary>
        /// Wired to the picker's ValueChanged in InitializeComponent, and forwarded as Changed with
        /// null args.
        /// </summary>
        private void dtpTime_ValueChanged1(object sender, EventArgs e) { if (Changed != null) Changed(this, null); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TransparentTableLayoutPanel();
            this.dtpTime = new ucNullableDateTimePicker();
            this.chkDay = new CheckBoxX();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.dtpTime, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkDay, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(154, 31);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // dtpTime
            // 
            this.dtpTime.Dock = DockStyle.Fill;
            this.dtpTime.Location = new Point(58, 3);
            this.dtpTime.Name = "dateTimeInput1";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.Size = new Size(93, 20);
            this.dtpTime.TabIndex = 4;
            this.dtpTime.Value = new DateTime(2009, 5, 28, 9, 38, 52, 862);
            this.dtpTime.ValueChanged += new EventHandler(this.dtpTime_ValueChanged1);
            // 
            // chkDay
            // 
            this.chkDay.Dock = DockStyle.Top;
            this.chkDay.Location = new Point(3, 3);
            this.chkDay.Name = "chkDay";
            this.chkDay.Size = new Size(49, 23);
            this.chkDay.TabIndex = 1;
            this.chkDay.Text = "Day:";
            this.chkDay.CheckedChanged += new EventHandler(this.chkDay_CheckedChanged);
            // 
            // ucDay
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucDay";
            this.Size = new Size(154, 31);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
