/*
 * Presents four time-of-day editors in a two-by-two grid inside a styled panel, and turns their
 * selected times plus a shared minute interval into an sxSchedDaily. SetData fills the editors in
 * order from a schedule. Clear and ValidateTimes act on all four at once. A change in any editor
 * is raised again as this control's TimeChanged event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.Controls.Schedule;
using CalnoRix.Controls.Transparent;
using DevComponents.DotNetBar;

namespace Scheduling
{
    internal class DailyScheduleControl : UserControl
    {
        public event EventHandler TimeChanged;

        private System.ComponentModel.IContainer components = null;
        private TransparentTableLayoutPanel tableLayoutPanel1;
        private TimeOfDayEditor ucTime1;
        private TimeOfDayEditor ucTime2;
        private TimeOfDayEditor ucTime3;
        private TimeOfDayEditor ucTime4;
        private PanelEx panelEx1;

        public DailyScheduleControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A new object is built on each read. ucTime1's interval stands for all four, which holds
        /// only while the Interval setter keeps them equal.
        /// </summary>
        internal sxSchedDaily Schedule
        {
            get { return new sxSchedDaily(ucTime1.SelectedTime, ucTime2.SelectedTime, ucTime3.SelectedTime, ucTime4.SelectedTime, ucTime1.MinuteInterval); }
        }
        internal int Interval
        {
            get { return ucTime1.MinuteInterval; }
            // The chained assignment gives all four editors the same value, so the getter can read
            // ucTime1 alone.
            set { ucTime1.MinuteInterval = ucTime2.MinuteInterval = ucTime3.MinuteInterval = ucTime4.MinuteInterval = value; }
        }
        internal void ValidateTimes() { ucTime1.RoundTime(); ucTime2.RoundTime(); ucTime3.RoundTime(); ucTime4.RoundTime(); }
        internal void SetData(sxSchedDaily oSched)
        {
            try
            {
                TimeOfDayEditor[] oaTimes = { ucTime1, ucTime2, ucTime3, ucTime4 };

                // Times are loaded by position, and editors past the list's count keep their old
                // time. A list longer than four overruns the array, and that exception is rethrown
                // wrapped like any other.
                for (int i = 0; i < oSched.lTimes.Count; i++)
                    oaTimes[i].SetTime(oSched.lTimes[i]);
            }
            catch (Exception oE) { throw new Exception("An error occurred while trying to init the daily user control with data.", oE); }
        }
        internal void Clear() { ucTime1.ClearTime(); ucTime2.ClearTime(); ucTime3.ClearTime(); ucTime4.ClearTime(); }
        /// <summary>
        /// The four handlers forward each editor's TimeChanged with this control as sender and null
        /// args, so subscribers cannot tell which editor changed.
        /// </summary>
        private void ucTime1_OnCloseTicked(object sender, EventArgs e) { if (TimeChanged != null) TimeChanged(this, null); }
        private void ucTime2_OnCloseTicked(object sender, EventArgs e) { if (TimeChanged != null) TimeChanged(this, null); }
        private void ucTime3_OnCloseTicked(object sender, EventArgs e) { if (TimeChanged != null) TimeChanged(this, null); }
        private void ucTime4_OnCloseTicked(object sender, EventArgs e) { if (TimeChanged != null) TimeChanged(this, null); }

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
            this.ucTime1 = new TimeOfDayEditor();
            this.ucTime2 = new TimeOfDayEditor();
            this.ucTime3 = new TimeOfDayEditor();
            this.ucTime4 = new TimeOfDayEditor();
            this.panelEx1 = new PanelEx();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.Gainsboro;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel1.Controls.Add(this.ucTime1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ucTime2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ucTime3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ucTime4, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new Size(369, 74);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // ucTime1
            // 
            this.ucTime1.Dock = DockStyle.Top;
            this.ucTime1.Location = new Point(3, 3);
            this.ucTime1.Name = "ucTime1";
            this.ucTime1.Size = new Size(178, 24);
            this.ucTime1.TabIndex = 0;
            this.ucTime1.TimeChanged += new EventHandler(this.ucTime1_OnCloseTicked);
            // 
            // ucTime2
            // 
            this.ucTime2.Dock = DockStyle.Top;
            this.ucTime2.Location = new Point(187, 3);
            this.ucTime2.Name = "ucTime2";
            this.ucTime2.Size = new Size(179, 24);
            this.ucTime2.TabIndex = 1;
            this.ucTime2.TimeChanged += new EventHandler(this.ucTime2_OnCloseTicked);
            // 
            // ucTime3
            // 
            this.ucTime3.Dock = DockStyle.Top;
            this.ucTime3.Location = new Point(3, 33);
            this.ucTime3.Name = "ucTime3";
            this.ucTime3.Size = new Size(178, 24);
            this.ucTime3.TabIndex = 2;
            this.ucTime3.TimeChanged += new EventHandler(this.ucTime3_OnCloseTicked);
            // 
            // ucTime4
            // 
            this.ucTime4.Dock = DockStyle.Top;
            this.ucTime4.Location = new Point(187, 33);
            this.ucTime4.Name = "ucTime4";
            this.ucTime4.Size = new Size(179, 24);
            this.ucTime4.TabIndex = 3;
            this.ucTime4.TimeChanged += new EventHandler(this.ucTime4_OnCloseTicked);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = Color.Transparent;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.tableLayoutPanel1);
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(369, 74);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            this.panelEx1.Text = "panelEx1";
            // 
            // ucDaily
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucDaily";
            this.Size = new Size(369, 74);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
