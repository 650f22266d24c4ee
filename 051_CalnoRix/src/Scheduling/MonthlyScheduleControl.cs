/*
 * Lets the user pick days of the month and a time, and turns them into a monthly schedule object
 * or shows an existing one. On Load, thirty-one day check boxes are added in order 1 to 31. That
 * order lets LoadSchedule find day i at index i minus 1, and Schedule reads the ticked days back
 * by parsing their text. Ticking a day raises SelectionChanged. ValidateTime rounds the time up to
 * the interval set through MinuteInterval.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.ComponentModel;
namespace Scheduling
{
    class MonthlyScheduleControl : System.Windows.Forms.UserControl
    {
        public MonthlyScheduleControl()
        {
            InitializeComponent();

            // With the Custom format the picker shows only hours and minutes, though Value still
            // carries a date.
            dateTimeInputTime.CustomFormat = "HH:mm";
            dateTimeInputTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        }

        public event EventHandler SelectionChanged;

        internal CalnoRix.Controls.Schedule.sxSchedMonthly Schedule
        {
            get
            {
                // Days come out in panel order, so the list is ascending: ticking 15 and then 3
                // yields [3, 15].
                List<int> lDays = new List<int>();
                foreach (System.Windows.Forms.CheckBox d in flowLayoutPanel1.Controls)
                {
                    if (d.Checked)
                    {
                        lDays.Add(Convert.ToInt32(d.Text));
                    }
                }
                DateTime dtTime;
                // Blank picker text stops a schedule from being built without a time.
                if (string.IsNullOrWhiteSpace(dateTimeInputTime.Text))
                {
                    throw new Exception("Time was not inserted.");
                }
                dtTime = dateTimeInputTime.Value;
                return new CalnoRix.Controls.Schedule.sxSchedMonthly(
                    lDays, dtTime, minuteInterval);
            }
        }

        internal int MinuteInterval { set
            {
                minuteInterval = value;
            }
        }
        private void OnTimeValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Steps one minute at a time up to the next multiple of the interval. With 15 and 9:07
            // it stops at 9:15 after eight steps, and 9:50 rolls over to 10:00. A blank picker
            // reports MinValue, whose minute is 0, so no step is taken.
            while (dateTimeInputTime.Value.Minute % minuteInterval != 0)
            {
                dateTimeInputTime.Value = dateTimeInputTime.Value.AddMinutes(1);
            }
        }
        /// <summary>
        /// The default of 1 lets every minute pass the rounding check.
        /// </summary>
        private int minuteInterval = 1;

        private void OnControlLoad(object sender, System.EventArgs e)
        {
            for (int i = 1; i < 32; i++)
            {
                System.Windows.Forms.CheckBox cb = new System.Windows.Forms.CheckBox();
                cb.CheckedChanged += new System.EventHandler(OnDayCheckedChanged);
                cb.Text = i.ToString();
                cb.Name =  cb?.ToString() + i.ToString();
                cb.Width = 55;
                cb.Height = 24;
                flowLayoutPanel1.Controls.Add(cb);
            }
        }
        private void OnDayCheckedChanged(object sender, System.EventArgs e) {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, null);
            }
        }
        internal void ValidateTime() {
            OnTimeValidating(this, new System.ComponentModel.CancelEventArgs());
        }
        internal void LoadSchedule(CalnoRix.Controls.Schedule.sxSchedMonthly schedule)
        {
            try
            {
                dateTimeInputTime.Value = schedule.oTime;
                // Days are only ticked here, never cleared, so earlier ticks stay set unless
                // ClearSelection runs first. Each tick also raises SelectionChanged.
                foreach (int i in schedule.lDays)
                {
                    // Day numbers above 31 are rejected. This and any other failure reach the
                    // caller wrapped in the outer exception.
                    if (i > 31)
                    {
                        throw new Exception("Values must be between 1 to 31 (actual value: " + i.ToString());
                    }
                    ((System.Windows.Forms.CheckBox)flowLayoutPanel1.Controls[i - 1]).Checked = true;
                }
            }
            catch(Exception ex)
            {
                throw new Exception("An error occurred while trying to init for data to ucMonthly", ex);
            }
        }

        internal void ClearSelection()
        {
            foreach (System.Windows.Forms.Control c in flowLayoutPanel1.Controls)
            {
                if (c is System.Windows.Forms.CheckBox)
                {
                    ((System.Windows.Forms.CheckBox)c).Checked = false;
                }
            }
            // MinValue puts the picker into its blank, no-date state.
            dateTimeInputTime.Value = DateTime.MinValue;
        }
        private void OnTimeChanged(object sender, EventArgs e) {
            if (SelectionChanged != null) {
                SelectionChanged(this, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing
                && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel();
            lblTime = new DevComponents.DotNetBar.LabelX();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            dateTimeInputTime = new CalnoRix.Controls.Schedule.SubControls.ucNullableDateTimePicker();
            tableLayoutPanel1.SuspendLayout();
            panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = System.Drawing.Color.Gainsboro;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(dateTimeInputTime, 1, 0);
            tableLayoutPanel1.Controls.Add(lblTime, 0, 0);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(313, 252);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblTime
            // 
            lblTime.Dock = System.Windows.Forms.DockStyle.Top;
            lblTime.Location = new System.Drawing.Point(3, 3);
            lblTime.Name = "lblTime";
            lblTime.Size = new System.Drawing.Size(54, 23);
            lblTime.TabIndex = 0;
            lblTime.Text = "Time:";
            // 
            // flowLayoutPanel1
            // 
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 3);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel1.Location = new System.Drawing.Point(3, 33);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(307, 216);
            flowLayoutPanel1.TabIndex = 3;

            // 
            // panelEx1
            // 
            panelEx1.CanvasColor = System.Drawing.Color.Transparent;
            panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx1.Controls.Add(tableLayoutPanel1);
            panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            panelEx1.Location = new System.Drawing.Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new System.Drawing.Size(313, 252);
            panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 1;
            // 
            // dateTimeInputTime
            // 
            dateTimeInputTime.Checked = false;
            dateTimeInputTime.Dock = System.Windows.Forms.DockStyle.Fill;
            dateTimeInputTime.Location = new System.Drawing.Point(63, 3);
            dateTimeInputTime.Name = "dateTimeInputTime";
            dateTimeInputTime.ShowUpDown = true;
            dateTimeInputTime.Size = new System.Drawing.Size(94, 20);
            dateTimeInputTime.TabIndex = 5;
            dateTimeInputTime.Value = new System.DateTime(2009, 5, 28, 9, 38, 52, 862);
            // 
            // ucMonthly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(panelEx1);
            this.Name = "ucMonthly";
            this.Size = new System.Drawing.Size(313, 252);
            this.Load += new System.EventHandler(OnControlLoad);
            tableLayoutPanel1.ResumeLayout(false);
            panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblTime;
        /// <summary>
        /// Holds the day check boxes in creation order, which both Schedule and LoadSchedule depend
        /// on.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private CalnoRix.Controls.Schedule.SubControls.ucNullableDateTimePicker dateTimeInputTime;
    }
}
