/*
 * Edits the backup, zip and cleanup settings for monitor activity files through six numeric
 * controls and submits them to the engine's configuration component. Init must run first. It
 * widens or narrows the control bounds, copies the stored settings into the _existing fields,
 * loads those fields into the controls and attaches the tooltips. The _existing fields are both
 * the baseline for detecting edits and the values that get submitted. The job interval is stored
 * in seconds but shown in minutes, so it is divided by 60 on load and multiplied by 60 on save.
 */
using log4net;
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public partial class UcCopMonitorSettings : UserControl
    {
        /// <summary>
        /// Upper bound that SetValueBounds applies to the days, minutes, file-count and zip-delete
        /// controls.
        /// </summary>
        private const int DaysDefaultValue = 5000;
        /// <summary>
        /// Upper bound that SetValueBounds applies only to the job interval control.
        /// </summary>
        private const int MinuteHourDayLimit = 50000;

        private CalnoRix.ZalriVio.Client.paConsoleEngine _engine;
        private CalnoRix.ZalriVio.Client.PublicConfiguration _configuration;

        /// <summary>
        /// Logger used by LogValueChangeAndUpdateExistingDbSettings to record every submitted
        /// value.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// setTooltips walks every member of this enum, so each member needs a case in setTooltip's
        /// switch; without one, that call passes a null control and empty text.
        /// </summary>
        private enum eToolTip
        {
            JobIntervalMinutes = 0,
            MinimumFilesBeforeBackingUp,
            MinimumFileAgeDays,
            MinimumFileAgeMinutes,
            MinimumDaysDeleteZipFiles,
            MinimumDiskSpaceThreshold

        }


        public UcCopMonitorSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. SetValueBounds must run before setDBInitialValues, because clipping
        /// uses the control bounds. For example, the Designer gives numDiskSpaceThreshold a range
        /// of 1 to 1, which would clip a stored 10 to 1; after SetValueBounds the range is 1 to 90,
        /// so 10 stays.
        /// </summary>
        public void Init(CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
            _engine = engine;
            _configuration = _engine.PublicConfiguration.PublicConfig;

            SetValueBounds();

            // Check if there are pre existing values
            setControls();

            // This call reads the _existing fields, so it must follow setControls, which fills
            // them.
            setDBInitialValues();

            setTooltips();

        }

        private void setTooltips()
        {

            foreach (eToolTip _eToolTip in Enum.GetValues(typeof(eToolTip)).Cast<eToolTip>())
            {
                setTooltip(_eToolTip);
            }
        }

        /// <summary>
        /// Creates a new ToolTip for each call and attaches it to the label rather than the numeric
        /// control. The 20-second AutoPopDelay leaves time to read the multi-line text.
        /// </summary>
        private void setTooltip(eToolTip toolTip)
        {
            ToolTip _ToolTip = new ToolTip();

            _ToolTip.AutoPopDelay = 20000;
            _ToolTip.InitialDelay = 500;
            _ToolTip.ReshowDelay = 500;
            _ToolTip.ShowAlways = true;


            string toolTipMessage = string.Empty;
            Control targetControl = null;

            switch (toolTip)
            {
                case eToolTip.JobIntervalMinutes:
                    targetControl = labelXBackupAndZipJobIntervalMinutes;
                    toolTipMessage = "Monitor initiates activity files backup as a scheduled job every x minutes defined here. " + Environment.NewLine +
                        "This includes backing up, zipping and deleting old zip files." + Environment.NewLine +
                        "Default = 24 hours (1440 minutes)";
                    break;
                case eToolTip.MinimumFilesBeforeBackingUp:
                    targetControl = labelXMinFiles;
                    toolTipMessage = "When this job is initiated, monitor checks the number of files to back up. " + Environment.NewLine +
                        "If this file count is not reached, the files are NOT backed up and zipped. " + Environment.NewLine +
                        "Job initiates again only based on the interval set above." + Environment.NewLine +
                        "Default = 288 files";
                    break;
                case eToolTip.MinimumFileAgeDays:
                    targetControl = labelXMinDays;
                    toolTipMessage = "When this job is initiated, monitor checks the age of the files to back up. " + Environment.NewLine +
                        "If the created date of the files are more recent in days than this setting, " + Environment.NewLine +
                        "the files are NOT backed up and zipped. Job initiates again only based on the interval set above. " + Environment.NewLine +
                        "Default = 1 day";
                    break;
                case eToolTip.MinimumFileAgeMinutes:
                    targetControl = labelXMinMinutes;
                    toolTipMessage = "Only if the above setting in days is not set, monitor checks the age of the files to back up when this job is initiated. " + Environment.NewLine +
                        "If the created time in minutes of the files are more recent than this setting, the files are NOT backed up and zipped. " + Environment.NewLine +
                        "Job initiates again only based on the interval set above." + Environment.NewLine +
                        "Minimum allowed = 120 minutes";
                    break;
                case eToolTip.MinimumDaysDeleteZipFiles:
                    targetControl = labelXMInDaysOldZipDelete;
                    toolTipMessage = "When this job is initiated, monitor checks the age of the backed up zipped files to delete and remove. " + Environment.NewLine +
                        "If the created date of the files are more recent in days than this setting, the files are NOT deleted." + Environment.NewLine +
                        "Default = 14 days";
                    break;
                case eToolTip.MinimumDiskSpaceThreshold:
                    targetControl = labelXDiskSpaceThreshold;
                    toolTipMessage = "When this job is initiated, monitor checks the minimum required free diskspace on the monitor and " + Environment.NewLine +
                        "deletes the oldest backed up zipped files until this diskspace is reached. " + Environment.NewLine +
                        "This setting is in addition to the minimum days set above." + Environment.NewLine +
                        "Default = 10% diskspace";
                    break;
            }

            _ToolTip.SetToolTip(targetControl, toolTipMessage);
        }
        /// <summary>
        /// Replaces the Designer bounds at runtime. The days and zip-delete minimums drop from 1 to
        /// 0, which lets 0 mean "use minutes instead". The 120 minimum on numMinMinutes is later
        /// changed by setNumMinutesControl depending on numMinDays.
        /// </summary>
        private void SetValueBounds()
        {
            numDiskSpaceThreshold.Minimum = 1;
            numDiskSpaceThreshold.Maximum = 90;

            numDaysBeforeZipFilesDelete.Minimum = 0;
            numDaysBeforeZipFilesDelete.Maximum = DaysDefaultValue;

            numMinDays.Minimum = 0;
            numMinDays.Maximum = DaysDefaultValue;

            numMinMinutes.Minimum = 120;
            numMinMinutes.Maximum = DaysDefaultValue;

            numMinFiles.Minimum = 10; // if it is set to 0 it will eliminate any activty files being backed up and zipped
            numMinFiles.Maximum = DaysDefaultValue;

            numBackupAndZipJobMinutes.Minimum = 10;
            numBackupAndZipJobMinutes.Maximum = MinuteHourDayLimit;
        }

        /// <summary>
        /// Clamps a stored value into the control's range before assigning it, so stored data can
        /// never put Value out of range. For example, a stored file count of 5 with Minimum 10
        /// shows as 10. That 10 then differs from the snapshot of 5, so the next save submits it.
        /// </summary>
        private void setNumUpDownValue(NumericUpDown numUpDown, int value)
        {
            // Clip to the control's min-max
            if (value < numUpDown.Minimum)
            {
                value = (int)numUpDown.Minimum;
            }
            if (value > numUpDown.Maximum)
            {
                value = (int)numUpDown.Maximum;
            }
            numUpDown.Value = value;
        }

        /// <summary>
        /// True while setDBInitialValues assigns values, so the ValueChanged handlers do nothing.
        /// setNumMinutesControl then runs once, after all six controls hold their final values.
        /// </summary>
        private bool _isInInitialization = false;

        /// <summary>
        /// With revert, values come from a newly constructed COPBackupAndZipConfiguration and are
        /// assigned without clamping. Otherwise the stored snapshot values are clamped through
        /// setNumUpDownValue. The _existing fields are left untouched either way, so reverted
        /// values count as edits at the next save.
        /// </summary>
        private void setDBInitialValues(bool revert = false)
        {
            _isInInitialization = true;


            if (revert)
            {
                var wiz = new CalnoRix.ZalriVio.Client.COPBackupAndZipConfiguration();
                numMinFiles.Value = wiz.MinFilesBeforeClean;
                numMinDays.Value = wiz.MinDaysBeforeClean;
                numMinMinutes.Value = wiz.MinMinutesBeforeClean;
                numDaysBeforeZipFilesDelete.Value = wiz.MinDaysBeforeOldZipFilesDelete;
                numDiskSpaceThreshold.Value = wiz.DiskSpacePercentLowThreshold;
                // Integer division turns stored seconds into minutes. For example, 86400 becomes
                // 1440, and 90 becomes 1 because the remainder is dropped.
                numBackupAndZipJobMinutes.Value = wiz.BackupAndZipJobIntervalSeconds / 60;
            }
            else
            {
                setNumUpDownValue(numDaysBeforeZipFilesDelete, _existingMinDaysBeforeZipFilesDelete);
                setNumUpDownValue(numDiskSpaceThreshold, _existingDiskSpacePercentLowThreshold);

                setNumUpDownValue(numMinDays, _existingMinDaysBeforeClean);
                setNumUpDownValue(numMinMinutes, _existingMinMinutesBeforeClean);
                setNumUpDownValue(numMinFiles, _existingMinFilesBeforeClean);
                setNumUpDownValue(numBackupAndZipJobMinutes, _existingBackupAndZipIntervalMinutes);
            }
            setNumMinutesControl();

            _isInInitialization = false;

        }

        /// <summary>
        /// Keeps the days and minutes age rules exclusive. When numMinDays is above 0, the minutes
        /// control is disabled and forced to 0. When it is 0, the minutes control is re-enabled
        /// with Minimum 120. In that case a Value of 0 is raised to 120, since NumericUpDown moves
        /// Value up to a new Minimum. For example, changing days from 3 to 0 turns minutes from 0
        /// into 120.
        /// </summary>
        private void setNumMinutesControl()
        {
            if (numMinDays.Value > 0)
            {
                numMinMinutes.Enabled = false;
                // Minimum must drop before Value is set to 0, because 0 is below the 120 minimum
                // set earlier.
                numMinMinutes.Minimum = 0;
                numMinMinutes.Value = 0;
            }
            else
            {
                numMinMinutes.Enabled = true;
                numMinMinutes.Minimum = 120;
            }
        }

        /// <summary>
        /// Snapshot of the settings as last loaded or submitted, with the interval in minutes.
        /// These fields are the baseline in SaveChangesIfIsDirty and are overwritten there before
        /// each submit.
        /// </summary>
        private int _existingMinFilesBeforeClean;
        private int _existingMinDaysBeforeClean;
        private int _existingMinMinutesBeforeClean;
        private int _existingMinDaysBeforeZipFilesDelete;
        private int _existingDiskSpacePercentLowThreshold;
        private int _existingBackupAndZipIntervalMinutes;



        /// <summary>
        /// Reads the current settings object from the configuration component. The interval is
        /// converted from seconds to whole minutes.
        /// </summary>
        private void setControls()
        {

            var existingCopBackupSettings = _engine.ConfigurationManager.CopBackupAndZipConfigurationComponent.Object;

            _existingMinFilesBeforeClean = existingCopBackupSettings.MinFilesBeforeClean;
            _existingMinDaysBeforeClean = existingCopBackupSettings.MinDaysBeforeClean;
            _existingMinMinutesBeforeClean = existingCopBackupSettings.MinMinutesBeforeClean;
            _existingMinDaysBeforeZipFilesDelete = existingCopBackupSettings.MinDaysBeforeOldZipFilesDelete;
            _existingDiskSpacePercentLowThreshold = existingCopBackupSettings.DiskSpacePercentLowThreshold;
            _existingBackupAndZipIntervalMinutes = existingCopBackupSettings.BackupAndZipJobIntervalSeconds / 60;
        }

        /// <summary>
        /// Compares each control with its snapshot and returns without submitting when none differ.
        /// If any differ, all six values are logged and copied into the snapshots, even the
        /// unchanged ones, and then one model holding all of them is submitted. The snapshots are
        /// updated before the await, so they hold the control values whether or not the submit
        /// completes.
        /// </summary>
        public async Task SaveChangesIfIsDirty()
        {
            var isMinFilesBeforCleanChanged = IsChanged(_existingMinFilesBeforeClean, (int)numMinFiles.Value);
            var isMinDaysBeforeCleanChanged = IsChanged(_existingMinDaysBeforeClean, (int)numMinDays.Value);
            var isMinMinutesBeforeClean = IsChanged(_existingMinMinutesBeforeClean, (int)numMinMinutes.Value);
            var isMinDaysBeforeZipFilesDelete = IsChanged(_existingMinDaysBeforeZipFilesDelete, (int)numDaysBeforeZipFilesDelete.Value);
            var isDiskSpacePercentLowThreshold = IsChanged(_existingDiskSpacePercentLowThreshold, (int)numDiskSpaceThreshold.Value);
            var isBackupAndZipJobIntervalMinutes = IsChanged(_existingBackupAndZipIntervalMinutes, (int)numBackupAndZipJobMinutes.Value);

            if (AnyTrue(isMinFilesBeforCleanChanged, isMinDaysBeforeCleanChanged, isMinMinutesBeforeClean, isMinDaysBeforeZipFilesDelete,
                     isDiskSpacePercentLowThreshold, isBackupAndZipJobIntervalMinutes))
            {
                LogValueChangeAndUpdateExistingDbSettings("_minFilesBeforeClean", numMinFiles, ref _existingMinFilesBeforeClean);
                LogValueChangeAndUpdateExistingDbSettings("_minDaysBeforeClean", numMinDays, ref _existingMinDaysBeforeClean);
                LogValueChangeAndUpdateExistingDbSettings("_minMinutesBeforeClean", numMinMinutes, ref _existingMinMinutesBeforeClean);
                LogValueChangeAndUpdateExistingDbSettings("_minDaysBeforeZipFilesDelete", numDaysBeforeZipFilesDelete, ref _existingMinDaysBeforeZipFilesDelete);
                LogValueChangeAndUpdateExistingDbSettings("_diskSpacePercentLowThreshold", numDiskSpaceThreshold, ref _existingDiskSpacePercentLowThreshold);
                LogValueChangeAndUpdateExistingDbSettings("_backupAndZipJobIntervalMinutes", numBackupAndZipJobMinutes, ref _existingBackupAndZipIntervalMinutes);

                // The interval is multiplied back to seconds for the model; for example, 1440
                // minutes becomes 86400.
                var wiz = new ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration.CopBackupAndZipConfigurationModel(_existingMinFilesBeforeClean,
                                                                                                                               _existingMinDaysBeforeClean,
                                                                                                                               _existingMinMinutesBeforeClean,
                                                                                                                               _existingMinDaysBeforeZipFilesDelete,
                                                                                                                               _existingDiskSpacePercentLowThreshold,
                                                                                                                               _existingBackupAndZipIntervalMinutes * 60);

                await _engine.ConfigurationManager.CopBackupAndZipConfigurationComponent.SubmitChanges(wiz, null, false);
            }
        }

        /// <summary>
        /// Returns true if at least one argument is true, and false when called with none.
        /// </summary>
        private static bool AnyTrue(params bool[] values)
        {
            return values.Any(n => n);
        }
        /// <summary>
        /// Logs the old and new value, then overwrites the caller's snapshot field through ref. A
        /// line is logged even when both values are equal, because every setting is passed on any
        /// save.
        /// </summary>
        private static void LogValueChangeAndUpdateExistingDbSettings(string settingName, NumericUpDown numudControl, ref int existingValue)
        {
            _log.Debug(string.Format("Changing value:  {0} from  {1}  to  {2}", settingName, existingValue, (int)numudControl.Value));
            existingValue = (int)numudControl.Value;
        }



        private static bool IsChanged(int a, int b)
        {
            return a != b;
        }

        /// <summary>
        /// Re-applies the days and minutes exclusion when the user edits days; initialization
        /// handles this itself.
        /// </summary>
        private void numMinDays_ValueChanged(object sender, EventArgs e)
        {
            if (_isInInitialization)
            {
                return;
            }

            setNumMinutesControl();
        }

        /// <summary>
        /// setNumMinutesControl may set numMinMinutes.Value, which raises this handler again. The
        /// second call finds the state already set and changes nothing further.
        /// </summary>
        private void numMinMinutes_ValueChanged(object sender, EventArgs e)
        {

            if (_isInInitialization)
            {
                return;
            }
            setNumMinutesControl();

        }
        /// <summary>
        /// The Default button loads the model's default values into the controls only. Nothing is
        /// stored until SaveChangesIfIsDirty runs.
        /// </summary>
        private void btnRevert_Click(object sender, EventArgs e)
        {
            setDBInitialValues(true);
        }

    }
}
