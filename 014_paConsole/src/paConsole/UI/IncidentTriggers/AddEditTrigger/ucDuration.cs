/*
 * Lets the user pick a duration as a whole count plus a time unit and exposes the result as
 * TriggerMDT. Init must run first: it stores the starting TimeSpan, fills the unit list, selects
 * the largest unit in which the span is a whole nonzero count, and sets the number box's value and
 * minimum. After that, edits to the count or the unit rebuild TriggerMDT through getMDT. The
 * inLoading flag keeps those handlers quiet while Init writes the controls, and each visibility
 * change lays the pieces out again from left to right.
 */
using System;
using ZalriVio.Common.Enums;
using log4net;
using System.Windows.Forms;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public partial class ucDuration : UserControl
    {
        /// <summary>
        /// Set during Init, whose writes to SelectedItem and Value raise the change handlers;
        /// without it they would recompute TriggerMDT from a half-set unit and count.
        /// </summary>
        bool inLoading = false;
        /// <summary>
        /// Lowest allowed count in seconds, given by Init; zero means no lower bound, and 3 or more
        /// makes getMDT raise second counts below 3 to 3.
        /// </summary>
        int deltaFromThresholdInSec = 0;
        private static readonly ILog m_Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private TimeSpan _triggerMDT;
        /// <summary>
        /// Written only inside the control, by Init and the change handlers; callers read it after
        /// the user edits.
        /// </summary>
        public TimeSpan TriggerMDT
        {
            get { return _triggerMDT; }
            private set { _triggerMDT = value; }
        }

        public ucDuration()
        {
            InitializeComponent();
        }

        public void Init(TimeSpan triggerMDT, string label, int leftPosition = 0, int minimumValInSec = 0)
        {
            inLoading = true;

            try
            {
                deltaFromThresholdInSec = minimumValInSec;
                // AutoSize lets the label width follow the trimmed text, and RePositionControls
                // places the next control from that width.
                labelDuration.AutoSize = true;
                labelDuration.Text = label.Trim();
                labelDuration.Left = leftPosition;

                this.TriggerMDT = triggerMDT;

                InitComboBoxTimeUnit();
                InitNumericUpDownRange(deltaFromThresholdInSec);

                // A positive minimum hides the info icon, so RePositionControls then puts the
                // number box straight after the label.
                if (minimumValInSec > 0)
                {
                    pictureBox1.Visible = false;
                }
            }
            finally
            {
                // Cleared in finally so the handlers work again even if setup throws.
                inLoading = false;
            }
        }

        public void RePositionControls()
        {

            // The icon's position is set even when it is hidden; only the number box's position
            // depends on its visibility.
            pictureBox1.Left = labelDuration.Left + labelDuration.Bounds.Width + 1;

            if (pictureBox1.Visible)
            {
                numericUpDown1.Left = pictureBox1.Left + pictureBox1.Bounds.Width + 1;
            }
            else
            {
                numericUpDown1.Left = labelDuration.Left + labelDuration.Bounds.Width + 5;
            }

            cbxTimeUnits.Left = numericUpDown1.Left + numericUpDown1.Width + 5;
        }

        #region private methods
        private void InitComboBoxTimeUnit()
        {
            // Items are added only on the first call, so calling Init again adds no duplicates.
            if (cbxTimeUnits.Items.Count == 0)
            {
                foreach (var t in Enum.GetValues(typeof(TimeUnits))) { cbxTimeUnits.Items.Add(t); }
            }

            cbxTimeUnits.SelectedItem = GetOptimalTimeUnits(this.TriggerMDT);
        }

        private void InitNumericUpDownRange(int deltaFromMinimumValInSec)
        {
            TimeUnits selectedItem = (TimeUnits)cbxTimeUnits.SelectedItem;

            // In seconds the minimum is the given count; in any larger unit it is 1.
            numericUpDown1.Minimum = (selectedItem == TimeUnits.Seconds) ? Convert.ToDecimal(deltaFromMinimumValInSec) : Convert.ToDecimal(1);

            // Uses the same unit test as GetOptimalTimeUnits, so the count matches the unit just
            // selected.
            numericUpDown1.Value = Convert.ToDecimal(getNumericTimeRepresentation(this.TriggerMDT));
        }

        private TimeSpan getMDT(int value)
        {
            switch ((TimeUnits)cbxTimeUnits.SelectedItem)
            {
                case TimeUnits.Seconds:

                    // Example: with a minimum of 5 and a count of 2 seconds, the result is 3
                    // seconds.
                    if (value < 3 && deltaFromThresholdInSec >= 3)
                    {
                        value = 3;
                    }
                    return TimeSpan.FromSeconds(value);


                case TimeUnits.Minutes:
                    return TimeSpan.FromMinutes(value);
                case TimeUnits.Hours:
                    return TimeSpan.FromHours(value);
                case TimeUnits.Days:
                    return TimeSpan.FromDays(value);
                default:
                    return TimeSpan.FromSeconds(value);
            }
        }

        private double getNumericTimeRepresentation(TimeSpan mdt)
        {
            int num;

            // A total counts only if its text parses as a whole nonzero int: for 90 minutes,
            // TotalDays 0.0625 and TotalHours 1.5 fail, so 90 is returned as minutes.
            if (int.TryParse(mdt.TotalDays.ToString(), out num) && num != 0)
            {
                return mdt.TotalDays;
            }
            if (int.TryParse(mdt.TotalHours.ToString(), out num) && num != 0)
            {
                return mdt.TotalHours;
            }

            if (int.TryParse(mdt.TotalMinutes.ToString(), out num) && num != 0)
            {
                return mdt.TotalMinutes;
            }
            return mdt.TotalSeconds;

        }

        /// <summary>
        /// Same test and order as getNumericTimeRepresentation; a zero span parses but fails the
        /// nonzero check at each level and ends in Seconds.
        /// </summary>
        private TimeUnits GetOptimalTimeUnits(TimeSpan mdt)
        {
            int num;

            if (int.TryParse(mdt.TotalDays.ToString(), out num) && num != 0)
            {
                return TimeUnits.Days;
            }
            if (int.TryParse(mdt.TotalHours.ToString(), out num) && num != 0)
            {
                return TimeUnits.Hours;
            }

            if (int.TryParse(mdt.TotalMinutes.ToString(), out num) && num != 0)
            {
                return TimeUnits.Minutes;
            }
            return TimeUnits.Seconds;
        }

        private void ValidateNumericUpDownRange()
        {
            TimeUnits selectedItem = (TimeUnits)cbxTimeUnits.SelectedItem;

            // Without a minimum, zero is allowed in every unit, unlike InitNumericUpDownRange,
            // which sets 1 for larger units.
            if (deltaFromThresholdInSec == 0)
            {
                numericUpDown1.Minimum = 0;
                return;
            }

            numericUpDown1.Minimum = (selectedItem == TimeUnits.Seconds) ? Convert.ToDecimal(deltaFromThresholdInSec) : Convert.ToDecimal(1);
        }

        #endregion
        #region events
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (!this.inLoading)
                this.TriggerMDT = getMDT(Convert.ToInt32(numericUpDown1.Value));
        }

        private void cbxTimeUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.inLoading)
            {
                // The count is kept and reread in the new unit, so 2 under Minutes becomes 2 hours
                // when Hours is chosen; the minimum is adjusted only afterwards.
                this.TriggerMDT = getMDT(Convert.ToInt32(numericUpDown1.Value));
                ValidateNumericUpDownRange();
            }
        }

        private void ucDuration_VisibleChanged(object sender, EventArgs e)
        {
            RePositionControls();
        }
        #endregion
    }
}
