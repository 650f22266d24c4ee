/*
 * Lets the user edit one counter's stress threshold: whether it is enabled, the threshold value,
 * how long it must hold and a load value, all kept in a CounterThresholdDescriptor. The public
 * Init reads unit settings from the schema, keeps a clone of the descriptor for later reset, then
 * fills the controls. Each control's change handler writes straight back into the live descriptor,
 * marks the owning UICounterInfo dirty, and for some edits refreshes its stress max state or
 * raises OnCounterThresholdChanged. The _initInProgress flag separates loading from user edits,
 * and _isChangeTimeUnits stops the duration handlers from re-entering each other. The file also
 * holds two event argument classes and a tooltip provider for PanelEx.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Rendering;

using CalnoRix.General;
using CalnoRix.Configuration;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Common;

using ZalriVio.Common.Enums;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace paConsole.UI.StressSettings
{
    public class CounterStressThresholdControl : UserControl
    {
        /// <summary>
        /// Each limit is the same span in seconds, so converting a displayed duration to seconds
        /// stays inside int: 35791200 × 60, 596520 × 3600 and 24855 × 86400 all equal 2147472000,
        /// which is below int.MaxValue (2147483647).
        /// </summary>
        public const int MAX_SECONDS_VALUE = 2147472000;
        public const int MAX_MINUTES_VALUE = 35791200;
        public const int MAX_HOURS_VALUE = 596520;
        public const int MAX_DAYS_VALUE = 24855;

        /// <summary>
        /// The live descriptor that every change handler writes into, while _baseCounter is a clone
        /// taken in Init and read again only when ChangeInheritanceStatus resets to inherited
        /// settings.
        /// </summary>
        private CounterThresholdDescriptor _uiCounter    = null;
        private CounterThresholdDescriptor _baseCounter  = null;

        private string _counterName;
        private string _filterName;
        private string _format      = string.Empty;

        /// <summary>
        /// The units numDuration is shown in; SetUINumMax sets it, and both conversion methods read
        /// it as the source units.
        /// </summary>
        private TimeUnits _currentTimeUnits;

        /// <summary>
        /// While true, handlers still copy values into UICounter but do not set Dirty, refresh the
        /// stress max state or raise OnCounterThresholdChanged.
        /// </summary>
        private bool _initInProgress = false;
        /// <summary>
        /// Set while a conversion writes numDuration.Value, so the resulting ValueChanged does not
        /// start another conversion.
        /// </summary>
        private bool _isChangeTimeUnits = false;

        private UICounterInfo _uiCounterInfo = null;

        private bool _isReverseCounter = false;

        private UIStressState _stressState;

        /// <summary>
        /// The display divisor between the stored threshold and numValue, taken from the schema in
        /// Init; it starts at 1 so TresholdValue works before Init.
        /// </summary>
        private ulong _thresholdFactor = 1;

        private string _stressUnitLable;
        /// <summary>
        /// Raised only for threshold value changes made outside initialization, with the scaled
        /// threshold rather than the displayed number.
        /// </summary>
        public event EventHandler<CounterThresholdChangedEventArgs> OnCounterThresholdChanged;

        private IContainer components = null;
        private LabelX lblCaption;
        private LabelX lblOperator;
        private NumericUpDown numDuration;
        private NumericUpDown numLoad;
        private NumericUpDown numValue;
        private LabelX lblTime;
        private LabelX lblLoad;
        private CheckBoxX cbkEnabled;
        private ComboBox cmbxTimeUnits;
        private LabelX lblBytesStyle;

        public CounterStressThresholdControl()
        {
            InitializeComponent();

            // The items are boxed TimeUnits values, so setting SelectedItem to a TimeUnits value
            // in Init selects the matching entry.
            cmbxTimeUnits.Items.AddRange(new object[] { TimeUnits.Seconds, TimeUnits.Minutes, TimeUnits.Hours, TimeUnits.Days });
        }

        /// <summary>
        /// Stays null until Init, and each value-changed handler returns early while it is null, so
        /// events raised during designer setup change nothing.
        /// </summary>
        public CounterThresholdDescriptor UICounter
        {
            get { return _uiCounter; }
            set { _uiCounter = value; }
        }

        /// <summary>
        /// Expose inner controls so a host can read or restyle them directly.
        /// </summary>
        public CheckBoxX IsEnable 
        {
            get { return cbkEnabled; }
        }

        public LabelX Caption
        {
            get { return lblCaption; }
        }

        public NumericUpDown NumDuration 
        {
            get { return numDuration; }
        }

        public NumericUpDown NumLoad 
        {
            get { return numLoad; }
        }

        /// <summary>
        /// The stored threshold is the displayed number times _thresholdFactor; with a factor of
        /// 1000, a threshold of 5000 shows as 5 and reads back as 5 × 1000 = 5000. Setting it
        /// raises numValue.ValueChanged, which writes the value back into UICounter.
        /// </summary>
        public decimal TresholdValue {

            get { return numValue.Value * _thresholdFactor; }
            set {

                decimal tempValue = value / _thresholdFactor;

                numValue.Value = tempValue;
            }
        }

        /// <summary>
        /// Loads the control for one counter: the schema field gives the threshold factor and unit
        /// label, the operator label shows the counter's direction, and the private Init then fills
        /// the controls. Any failure, including the schema lookup, is logged and not rethrown, and
        /// the finally block always ends initialization mode.
        /// </summary>
        public void Init(UIStressState stressState, UICounterInfo uICounterInfo, string counterName, string filterName, CounterThresholdDescriptor counterThresholdDescriptor, bool isRevers, string style)
        {
            try
            {
                CounterDescriptor counterDerscriptor = ZalriVioSchemaFactory.Schema.GetField(uICounterInfo.TableName, counterName).GetCounterDescriptor();

                _stressState = stressState;

                _initInProgress    = true;

                _uiCounterInfo     = uICounterInfo;

                UICounter = counterThresholdDescriptor;
                // The clone is taken before any control is filled, because the handlers write into
                // the original descriptor and would alter what a reset restores.
                _baseCounter = ConfigManager.CloneElement<CounterThresholdDescriptor>(counterThresholdDescriptor);
                _counterName = counterName;
                _filterName = filterName;

                // Maximums are raised before values are assigned, since a NumericUpDown throws
                // when given a value above its Maximum.
                numDuration.Maximum = MAX_SECONDS_VALUE;
                numLoad.Maximum = MAX_SECONDS_VALUE;
                numValue.Maximum = UInt64.MaxValue;

                _isReverseCounter = isRevers;
                _format = style;

                _thresholdFactor = counterDerscriptor.EditTresholdFactor;

                _stressUnitLable = counterDerscriptor.StressUnitLabel;
                // A reverse counter passes its threshold by falling below it, shown as "<"; every
                // other counter uses ">=".
                if (isRevers)
                {
                    lblOperator.Text = "<";
                }
                else
                {
                    lblOperator.Text = ">=";
                }

                Init(counterThresholdDescriptor);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected folder stress settings filter threshold.\r\n" + sxDebug.GetRecursiveException(e));
            }

            finally { _initInProgress = false; }
        }

        /// <summary>
        /// Fills every control from a descriptor with change tracking off. Because the handlers
        /// copy values into UICounter, passing _baseCounter here also copies the saved settings
        /// into the live descriptor.
        /// </summary>
        private void Init(CounterThresholdDescriptor _counterThresholdDescriptor)
        {
            _initInProgress = true;

            try
            {
                cbkEnabled.Checked = _counterThresholdDescriptor.Enabled;
                EnableStressBar(cbkEnabled.Checked);

                ulong value = _counterThresholdDescriptor.Threshold;
                // Runs numValue_ValueChanged, which writes the rounded value back into
                // UICounter.Threshold and applies InitStyle, which may lower numValue.Maximum for
                // percentage formats.
                TresholdValue = value;

                InitStyle(value);

                TimeUnits timeUnits = _counterThresholdDescriptor.TimeUnits;
                // Must come before numDuration.Value is set, so the value is within range, and
                // before SelectedItem is set, so _currentTimeUnits already matches and the combo
                // handler's _ChangeTimeUnits returns without converting.
                SetUINumMax(timeUnits);

                int durationInSeconds = _counterThresholdDescriptor.DurationInSeconds;
                int newDurationFromSeconds;
                GetDurationFromSeconds(timeUnits, durationInSeconds, out newDurationFromSeconds);

                // Raises numDuration_ValueChanged, which writes the whole displayed units back as
                // seconds; 90 seconds shown in minutes appears as 1 and is stored as 60.
                numDuration.Value = newDurationFromSeconds;

                cmbxTimeUnits.SelectedItem = timeUnits;

                numLoad.Value = _counterThresholdDescriptor.LoadValue;
            }
            finally { _initInProgress = false; }
        }

        /// <summary>
        /// Chooses the unit text next to numValue. The schema's StressUnitLabel wins when set;
        /// otherwise the format string decides, and Bytes and Net KB/s pick a prefix by matching
        /// _thresholdFactor exactly against the MemorySize constants. Unknown formats leave the
        /// label empty.
        /// </summary>
        private void InitStyle(ulong counterValue)
        {
            string stressUnitLabel = "";

            // first check by _stressUnitLable
            if (!string.IsNullOrEmpty(_stressUnitLable))
            {
                stressUnitLabel = _stressUnitLable;
            }
            // the Stress Unit Label was not defined, then check by Format
            else if (!string.IsNullOrEmpty(_format))
            {
                switch (_format)
                {
                    case "Bytes":

                        if (_thresholdFactor == MemorySize.GIGA)
                        {
                            stressUnitLabel = "(GB)";
                        }
                        else if (_thresholdFactor == MemorySize.MEGA)
                        {
                            stressUnitLabel = "(MB)";
                        }
                        else if (_thresholdFactor == MemorySize.KILO)
                        {
                            stressUnitLabel = "(KB)";
                        }
                        else
                        {
                            stressUnitLabel = "bytes";
                        }
                        break;

                    case "Net KB/s":

                        if (_thresholdFactor == MemorySize.GIGA)
                        {
                            stressUnitLabel = "(Gbps)";
                        }
                        else if (_thresholdFactor == MemorySize.MEGA)
                        {
                            stressUnitLabel = "(Mbps)";
                        }
                        else if (_thresholdFactor == MemorySize.KILO)
                        {
                            stressUnitLabel = "(Kbps)";
                        }
                        else
                        {
                            stressUnitLabel = "bps";
                        }
                        break;

                    case "#0\\%":

                        // Percentage thresholds are capped at the explicit limit when positive, or
                        // at 200 otherwise, unless the counter allows an unlimited threshold. The
                        // cap is applied after Init has already set the value.
                        if (_uiCounterInfo.UnlimitedTreshold)
                        {

                        }
                        else
                        {
                            if (_uiCounterInfo.TresholdExplicitLimit > 0)
                            {
                                numValue.Maximum = _uiCounterInfo.TresholdExplicitLimit;
                            }
                            else
                            {
                                numValue.Maximum = 200;
                            }

                            stressUnitLabel = "%";
                        }
                        break;

                    case "Cents":
                        // Cents values step by 10 when the spin arrows are used.
                        numValue.Increment = 10;
                        stressUnitLabel = "Cents";
                        break;
                    case "#0.## Mbps":
                    case "#,###,0 Mbps":
                        stressUnitLabel = "Mbps";
                        break;

                    case "#0.# IOPS":
                        stressUnitLabel = "IOPS";
                        break;

                    case "#0.0 sec":
                    case "#0.000 sec":
                        stressUnitLabel = "seconds";
                        break;

                    case "#0 days":
                        stressUnitLabel = "days";

                        break;

                    default:

                        break;
                }
            }

            lblBytesStyle.Text = stressUnitLabel;
        }

        /// <summary>
        /// Converts stored seconds to whole display units by integer division, so 7200 seconds in
        /// Hours gives 2 and 5400 gives 1. Units not in the switch give 0.
        /// </summary>
        private void GetDurationFromSeconds(TimeUnits timeUnits, int durationInSeconds, out int newDurationFromSeconds)
        {
            switch (timeUnits)
            {
                case TimeUnits.Seconds:
                    newDurationFromSeconds = durationInSeconds;
                    break;

                case TimeUnits.Minutes:
                    newDurationFromSeconds = durationInSeconds / 60;

                    break;

                case TimeUnits.Hours:
                    newDurationFromSeconds = durationInSeconds / 3600;

                    break;

                case TimeUnits.Days:
                    newDurationFromSeconds = durationInSeconds / 86400;

                    break;

                default:
                    newDurationFromSeconds = 0;
                    break;
            }
        }

        /// <summary>
        /// Sets the duration maximum and records the new current units together. Units not in the
        /// switch change neither.
        /// </summary>
        private void SetUINumMax(TimeUnits timeUnits)
        {
            switch (timeUnits)
            {
                case TimeUnits.Seconds:
                    numDuration.Maximum = MAX_SECONDS_VALUE;
                    _currentTimeUnits = TimeUnits.Seconds;
                    break;

                case TimeUnits.Minutes:
                    numDuration.Maximum = MAX_MINUTES_VALUE;
                    _currentTimeUnits = TimeUnits.Minutes;
                    break;

                case TimeUnits.Hours:
                    numDuration.Maximum = MAX_HOURS_VALUE;
                    _currentTimeUnits = TimeUnits.Hours;
                    break;

                case TimeUnits.Days:
                    numDuration.Maximum = MAX_DAYS_VALUE;
                    _currentTimeUnits = TimeUnits.Days;
                    break;
            }
        }

        /// <summary>
        /// Returns the same per-unit limits as SetUINumMax without changing any state, and
        /// int.MaxValue for other units.
        /// </summary>
        private decimal GetUINumMax(TimeUnits timeUnits)
        {
            switch (timeUnits)
            {
                case TimeUnits.Seconds:
                    return MAX_SECONDS_VALUE;

                case TimeUnits.Minutes:
                    return MAX_MINUTES_VALUE;

                case TimeUnits.Hours:
                    return MAX_HOURS_VALUE;

                case TimeUnits.Days:
                    return MAX_DAYS_VALUE;

                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// The descriptor follows the checkbox during Init too. Only user changes mark the counter
        /// dirty and refresh the stress max state. No threshold event is raised here.
        /// </summary>
        private void cbkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (UICounter == null)

                return;

            EnableStressBar(cbkEnabled.Checked);

            UICounter.Enabled = cbkEnabled.Checked;

            if (!_initInProgress)
            {
                _uiCounterInfo.Dirty = true;
                UpdateStressMaxState();               
            }
        }

        /// <summary>
        /// The checkbox itself stays enabled, so a disabled threshold can be turned back on.
        /// </summary>
        private void EnableStressBar(bool enable)
        {
            lblCaption.Enabled
                = lblOperator.Enabled
                = numValue.Enabled 
                = lblTime.Enabled
                = numDuration.Enabled 
                = cmbxTimeUnits.Enabled 
                = lblLoad.Enabled
                = numLoad.Enabled 
                = enable;
        }

        /// <summary>
        /// Suppressed with no subscribers or during initialization, including after
        /// EnterInitializationMode.
        /// </summary>
        private void FireThresholdChanged()
        {
            if (OnCounterThresholdChanged != null && _initInProgress == false)
            {
                OnCounterThresholdChanged(this, new CounterThresholdChangedEventArgs() { IsEnable = cbkEnabled.Checked, NumValue = TresholdValue, IsReverseCounter = _isReverseCounter });
            }
        }

        #region Values changing

        /// <summary>
        /// Recalculates the stored seconds from the displayed value in the current units. The flag
        /// check skips this when a conversion method is the one setting the value.
        /// </summary>
        private void numDuration_ValueChanged(object sender, EventArgs e)
        {
            if (!_isChangeTimeUnits) ConvertSecondsToCurrentTimeUnits(_currentTimeUnits);
        }

        private void numValue_ValueChanged(object sender, EventArgs e)
        {
            if (UICounter == null)

                return;

            // Convert.ToUInt64 rounds the decimal product to the nearest integer, rounding halves
            // to even, so fractional display values cannot reach the descriptor as fractions.
            UICounter.Threshold = Convert.ToUInt64(TresholdValue);
            // Reapplied on every value change, so percentage caps and labels stay current.
            InitStyle(UICounter.Threshold);

            if (!_initInProgress)
            {
                _uiCounterInfo.Dirty = true;
            }
            
            FireThresholdChanged();
        }

        private void numLoad_ValueChanged(object sender, EventArgs e)
        {
            if (UICounter == null)

                return;

            // Convert.ToInt32 rounds the decimal in the same way.
            UICounter.LoadValue = Convert.ToInt32(numLoad.Value);

            if (!_initInProgress)
            {
                _uiCounterInfo.Dirty = true;
                UpdateStressMaxState();
            }   
        }

        /// <summary>
        /// Delegates to the UICounterInfo given to Init, so it needs Init to have run first.
        /// </summary>
        public void UpdateStressMaxState()
        {
            this._uiCounterInfo.UpdateStressMaxState();
        }

        #endregion

        /// <summary>
        /// Errors, including a cast failure when no item is selected, are logged instead of being
        /// raised from the UI event.
        /// </summary>
        private void cmbxTimeUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                TimeUnits destinationTimeUnits = (TimeUnits)cmbxTimeUnits.SelectedItem;

                _ChangeTimeUnits(destinationTimeUnits);

                if (!_initInProgress) _uiCounterInfo.Dirty = true;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during change time units in counter threshold.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Re-expresses the displayed duration in new units: it converts to seconds with the old
        /// units, stores that, switches the maximum, then divides for the new units. Two hours
        /// becomes 7200 seconds and shows as 120 minutes. Selecting the units already in use does
        /// nothing.
        /// </summary>
        private void _ChangeTimeUnits(TimeUnits destinationTimeUnits)
        {
            if (_currentTimeUnits == destinationTimeUnits)

                return;

            try
            {
                // Set before the early return below, and the finally block clears it on every
                // path.
                _isChangeTimeUnits = true;

                TimeUnits sourceTimeUnits = _currentTimeUnits;

                if (UICounter == null)

                    return;

                int durationInCurrentUnits = Convert.ToInt32(numDuration.Value);

                int seconds = 0;

                switch (sourceTimeUnits)
                {
                    case TimeUnits.Seconds:
                        seconds = durationInCurrentUnits;
                        break;

                    case TimeUnits.Minutes:
                        // The per-unit maximums keep this product at or below 2147472000, so int
                        // does not overflow.
                        seconds = durationInCurrentUnits * 60;
                        break;

                    case TimeUnits.Hours:
                        seconds = durationInCurrentUnits * 60 * 60;
                        break;

                    case TimeUnits.Days:
                        seconds = durationInCurrentUnits * 60 * 60 * 24;
                        break;
                }

                UICounter.DurationInSeconds = seconds; 

                // The maximum is changed before the new value is written, so going from 1 day to
                // 86400 seconds does not exceed the old Days limit of 24855.
                SetUINumMax(destinationTimeUnits);
                UICounter.TimeUnits = destinationTimeUnits;

                switch (destinationTimeUnits)
                {
                    case TimeUnits.Seconds:
                        numDuration.Value = seconds;
                        break;

                    case TimeUnits.Minutes:

                        numDuration.Value = seconds / 60;
                        break;

                    case TimeUnits.Hours:

                        numDuration.Value = seconds / 60 / 60;
                        break;

                    case TimeUnits.Days:

                        numDuration.Value = seconds / 60 / 60 / 24;
                        break;
                }

                if (!_initInProgress) _uiCounterInfo.Dirty = true;
            }
            finally
            {
                _isChangeTimeUnits = false;
            }
        }

        /// <summary>
        /// Callers pass _currentTimeUnits, so source and destination match. 3 minutes becomes 180
        /// seconds and shows 3 again, and the real effect is updating UICounter.DurationInSeconds.
        /// The maximum is not changed here, since the units stay the same.
        /// </summary>
        private void ConvertSecondsToCurrentTimeUnits(TimeUnits tempDestinationTimeUnits)
        {
            try
            {
                // Setting numDuration.Value below would otherwise re-enter this method through
                // numDuration_ValueChanged.
                _isChangeTimeUnits = true;

                TimeUnits tempSourceTimeUnits = _currentTimeUnits;

                if (UICounter == null)

                    return;

                int durationInCurrentUnits = Convert.ToInt32(numDuration.Value);

                int seconds = 0;

                switch (tempSourceTimeUnits)
                {
                    case TimeUnits.Seconds:
                        seconds = durationInCurrentUnits;
                        break;

                    case TimeUnits.Minutes:
                        seconds = durationInCurrentUnits * 60;
                        break;

                    case TimeUnits.Hours:
                        seconds = durationInCurrentUnits * 60 * 60;
                        break;

                    case TimeUnits.Days:
                        seconds = durationInCurrentUnits * 60 * 60 * 24;
                        break;
                }

                UICounter.DurationInSeconds = seconds;

                UICounter.TimeUnits = tempDestinationTimeUnits;

                switch (tempDestinationTimeUnits)
                {
                    case TimeUnits.Seconds:
                        numDuration.Value = seconds;
                        break;

                    case TimeUnits.Minutes:

                        numDuration.Value = seconds / 60;
                        break;

                    case TimeUnits.Hours:

                        numDuration.Value = seconds / 60 / 60;
                        break;

                    case TimeUnits.Days:

                        numDuration.Value = seconds / 60 / 60 / 24;
                        break;
                }

                if (!_initInProgress) _uiCounterInfo.Dirty = true;
            }
            finally
            {
                _isChangeTimeUnits = false;
            }
        }

        /// <summary>
        /// Acts only on user changes. Switching back to inherited settings reloads the snapshot
        /// taken by Init into the controls, and through them into UICounter, without setting Dirty.
        /// The stress max state is refreshed in both cases.
        /// </summary>
        public void ChangeInheritanceStatus(bool explicitSettings, bool changeByUser)
        {
            if (changeByUser == false)

                return;

            if (explicitSettings == false)
            {
                Init(_baseCounter);
            }

            UpdateStressMaxState();
        }

        /// <summary>
        /// Lets a host make several changes without Dirty or the event. Both Init methods end this
        /// mode in their finally blocks.
        /// </summary>
        internal void EnterInitializationMode()
        {
            this._initInProgress = true;
        }

        internal void ExitInitilizationMode()
        {
            this._initInProgress = false;
        }

        private void numDuration_Leave(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates and places the child controls and wires their change handlers. BeginInit/EndInit
        /// defer the NumericUpDown setup until all properties are set. The time unit items are
        /// added later in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new DevComponents.DotNetBar.LabelX();
            this.lblOperator = new DevComponents.DotNetBar.LabelX();
            this.numDuration = new System.Windows.Forms.NumericUpDown();
            this.numLoad = new System.Windows.Forms.NumericUpDown();
            this.numValue = new System.Windows.Forms.NumericUpDown();
            this.lblTime = new DevComponents.DotNetBar.LabelX();
            this.lblLoad = new DevComponents.DotNetBar.LabelX();
            this.cbkEnabled = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cmbxTimeUnits = new System.Windows.Forms.ComboBox();
            this.lblBytesStyle = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.numDuration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCaption.Location = new System.Drawing.Point(67, 7);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(65, 20);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Caption:";
            // 
            // lblOperator
            // 
            this.lblOperator.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblOperator.Location = new System.Drawing.Point(137, 6);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(28, 23);
            this.lblOperator.TabIndex = 1;
            this.lblOperator.Text = ">=";
            // 
            // numDuration
            // 
            this.numDuration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numDuration.Location = new System.Drawing.Point(169, 36);
            this.numDuration.Name = "numDuration";
            this.numDuration.Size = new System.Drawing.Size(63, 20);
            this.numDuration.TabIndex = 2;
            this.numDuration.ValueChanged += new System.EventHandler(this.numDuration_ValueChanged);
            this.numDuration.Leave += new System.EventHandler(this.numDuration_Leave);
            // 
            // numLoad
            // 
            this.numLoad.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numLoad.Location = new System.Drawing.Point(169, 64);
            this.numLoad.Name = "numLoad";
            this.numLoad.Size = new System.Drawing.Size(191, 20);
            this.numLoad.TabIndex = 4;
            this.numLoad.ValueChanged += new System.EventHandler(this.numLoad_ValueChanged);
            // 
            // numValue
            // 
            this.numValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numValue.Location = new System.Drawing.Point(169, 7);
            this.numValue.Name = "numValue";
            this.numValue.Size = new System.Drawing.Size(191, 20);
            this.numValue.TabIndex = 1;
            this.numValue.ValueChanged += new System.EventHandler(this.numValue_ValueChanged);
            // 
            // lblTime
            // 
            this.lblTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTime.Location = new System.Drawing.Point(67, 36);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(85, 20);
            this.lblTime.TabIndex = 5;
            this.lblTime.Text = "for a duration of";
            // 
            // lblLoad
            // 
            this.lblLoad.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLoad.Location = new System.Drawing.Point(67, 64);
            this.lblLoad.Name = "lblLoad";
            this.lblLoad.Size = new System.Drawing.Size(50, 20);
            this.lblLoad.TabIndex = 6;
            this.lblLoad.Text = "Load";
            // 
            // cbkEnabled
            // 
            this.cbkEnabled.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbkEnabled.FocusCuesEnabled = false;
            this.cbkEnabled.Location = new System.Drawing.Point(22, 6);
            this.cbkEnabled.Name = "cbkEnabled";
            this.cbkEnabled.Size = new System.Drawing.Size(23, 23);
            this.cbkEnabled.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbkEnabled.TabIndex = 0;
            this.cbkEnabled.CheckedChanged += new System.EventHandler(this.cbkEnabled_CheckedChanged);
            // 
            // cmbxTimeUnits
            // 
            this.cmbxTimeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxTimeUnits.FormattingEnabled = true;
            this.cmbxTimeUnits.Location = new System.Drawing.Point(239, 36);
            this.cmbxTimeUnits.Name = "cbxTimeUnits";
            this.cmbxTimeUnits.Size = new System.Drawing.Size(121, 21);
            this.cmbxTimeUnits.TabIndex = 3;
            this.cmbxTimeUnits.SelectedIndexChanged += new System.EventHandler(this.cmbxTimeUnits_SelectedIndexChanged);
            // 
            // lblBytesStyle
            // 
            this.lblBytesStyle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBytesStyle.Location = new System.Drawing.Point(365, 7);
            this.lblBytesStyle.Name = "lblBytesStyle";
            this.lblBytesStyle.Size = new System.Drawing.Size(68, 20);
            this.lblBytesStyle.TabIndex = 9;
            // 
            // CounterStressThresholdControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblBytesStyle);
            this.Controls.Add(this.cmbxTimeUnits);
            this.Controls.Add(this.cbkEnabled);
            this.Controls.Add(this.lblLoad);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.numValue);
            this.Controls.Add(this.numLoad);
            this.Controls.Add(this.numDuration);
            this.Controls.Add(this.lblOperator);
            this.Controls.Add(this.lblCaption);
            this.DoubleBuffered = true;
            this.Name = "CounterStressThresholdControl";
            this.Size = new System.Drawing.Size(446, 90);
            ((System.ComponentModel.ISupportInitialize)(this.numDuration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }

    /// <summary>
    /// The alerts constructor leaves CounterName and FilterName null, and the name constructor
    /// leaves AlertsChangeType at its default, so a reader must know which one was used.
    /// </summary>
    public class CounterChangedEventArgs : EventArgs
    {
        private string _counterName;
        public string CounterName
        {
            get { return _counterName; }
            set { _counterName = value; }
        }

        private string _filterName;
        public string FilterName
        {
            get { return _filterName; }
            set { _filterName = value; }
        }
                
        public CounerChangedPropertyName ChangedProperty { get; set; }

        public CounterChangedEventArgs(AlertsSettingsChangeType alertsChangeType, CounerChangedPropertyName propertyName)
        {
            ChangedProperty = propertyName;
            AlertsChangeType = alertsChangeType;
        }

        public CounterChangedEventArgs(string counterName, string filterName, CounerChangedPropertyName propertyName)
        {
            CounterName = counterName;
            FilterName = filterName;
            ChangedProperty = propertyName;
        }

        public AlertsSettingsChangeType  AlertsChangeType { get; set; }

    }

    /// <summary>
    /// Carries the state at the moment of a threshold edit. NumValue is the scaled threshold, the
    /// displayed number times the threshold factor.
    /// </summary>
    public class CounterThresholdChangedEventArgs : EventArgs
    {
        private decimal _numValue;
        public decimal NumValue
        {
            get { return _numValue; }
            set { _numValue = value; }
        }

        private bool _isEnable;
        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; }
        }

        private bool _isReverseCounter;
        public bool IsReverseCounter
        {
            get { return _isReverseCounter; }
            set { _isReverseCounter = value; }
        }

        public CounterThresholdChangedEventArgs() { }
    }

    /// <summary>
    /// Shows a super tooltip for one PanelEx with the given description text.
    /// </summary>
    public class TitleToolTipProvider : ControlSuperTooltipProvider<PanelEx>
    {
        private IContainer components = null;

        public TitleToolTipProvider(PanelEx control, string description)
        {
            _currentControl = control;
            Description = description;
        }

        /// <summary>
        /// Bounds are relative to the parent's client area, so the location is converted to screen
        /// coordinates. This needs the panel to have a parent.
        /// </summary>
        public override Rectangle ComponentRectangle
        {
            get
            {
                Rectangle r = _currentControl.Bounds;
                r.Location = _currentControl.Parent.PointToScreen(r.Location);
                return r;
            }
        }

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
            components = new System.ComponentModel.Container();
        }
    }
}
