using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalnoRix.Controls.Schedule.SubControls;

namespace Scheduling
{
    /// <summary>
    /// One time of day (HH:mm) in a blank-able picker; a blank picker reads back as
    /// DateTime.MinValue, which the schedules skip. TimeChanged fires on every change.
    /// </summary>
    internal class TimeOfDayEditor : UserControl
    {
        private int intPrecision = 1;
        public event EventHandler TimeChanged;

        private IContainer components = null;
        private ucNullableDateTimePicker dtpTime;

        public TimeOfDayEditor()
        {
            InitializeComponent();
            // The picker starts blank; it is given a time first so that blanking it again keeps
            // HH:mm as the format it shows once a time is set.
            dtpTime.Value = DateTime.Today;
            dtpTime.CustomFormat = "HH:mm";
            dtpTime.Format = DateTimePickerFormat.Custom;
            dtpTime.Value = DateTime.MinValue;
        }

        internal DateTime SelectedTime { get { return dtpTime.Value; } }

        internal int MinuteInterval
        {
            get { return intPrecision; }
            set { intPrecision = value; }
        }

        /// <summary>
        /// Steps a set time forward a minute at a time to the next multiple of MinuteInterval,
        /// e.g. 9:38 with 15 becomes 9:45; a blank time stays blank.
        /// </summary>
        internal void RoundTime()
        {
            if (dtpTime.Value == DateTime.MinValue) return;
            while (dtpTime.Value.Minute % intPrecision != 0)
            {
                dtpTime.Value = dtpTime.Value.AddMinutes(1);
            }
        }

        internal void SetTime(DateTime dtTime) { dtpTime.Value = dtTime; }

        internal void ClearTime() { dtpTime.Value = DateTime.MinValue; }

        private void dtpTime_ValueChanged(object sender, EventArgs e) { if (TimeChanged != null) TimeChanged(this, e); }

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
            this.dtpTime = new ucNullableDateTimePicker();
            this.SuspendLayout();
            // 
            // dtpTime
            // 
            this.dtpTime.Dock = DockStyle.Fill;
            this.dtpTime.Name = "dtpTime";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.TabIndex = 0;
            this.dtpTime.ValueChanged += new EventHandler(this.dtpTime_ValueChanged);
            // 
            // TimeOfDayEditor
            // 
            this.Controls.Add(this.dtpTime);
            this.Name = "TimeOfDayEditor";
            this.Size = new System.Drawing.Size(178, 24);
            this.ResumeLayout(false);
        }
    }
}
