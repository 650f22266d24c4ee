/*
 * Shows and edits one folder's alert settings through four level rows (Low, Medium, High,
 * Critical) and an Inherit checkbox. Init wires the rows once and subscribes to their change
 * events; FillNewFolder then reloads the panel for each folder. Each load works on a fresh object
 * from ConfigManager.CloneElement, and each row gets its matching level from that object. Changes
 * inside a row are passed on as an Update, while toggling Inherit raises Remove or Add and turns
 * the rows off or on.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration;
using CalnoRix.General;

namespace paConsole.UI.StressSettings.AlertsSettings
{
    /// <summary>
    /// ucAlertsSettingsPanel:
    /// - Folder level settings
    /// - Contains other "contains" uc for individual level.
    /// </summary>
    public partial class ucAlertsSettingsPanel : UserControl
    {
        #region Members

        /// <summary>
        /// Holds the object returned by ConfigManager.CloneElement, never the settings object the
        /// caller passed in; each row edits one of its level members.
        /// </summary>
        FolderAlertSettings _curretnSettings = null;

        StressSettingsManager _stressSettingsManager;
        /// <summary>
        /// Set to true while FillNewFolder reloads the rows, so that values it writes are not
        /// reported as user changes. It is set only after the checkbox has been updated, so a
        /// checkbox change during a load still raises an event.
        /// </summary>
        bool _preventEvents;
        /// <summary>
        /// Kept so that re-checking Inherit can show the caption again after unchecking cleared the
        /// label.
        /// </summary>
        string _inheritCaption;

        #endregion //Members

        #region Properties

        public FolderAlertSettings CurretnSettings
        {
            get
            {
                return _curretnSettings;
            }
        }

        #endregion Properties

        #region Events

        public event EventHandler<CounterChangedEventArgs> StressLevelSettingsChanged;
        /// <summary>
        /// Raises the event only when it is not suppressed and something has subscribed.
        /// </summary>
        private void FireStressLevelSettingsChanged(AlertsSettingsChangeType alertsChangeType)
        {
            if (!_preventEvents && this.StressLevelSettingsChanged != null)
            {
                this.StressLevelSettingsChanged(this, new CounterChangedEventArgs(alertsChangeType, CounerChangedPropertyName.AlertsSettings));
            }
        }

        #endregion //Events

        #region Init

        public ucAlertsSettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null settings argument falls back to FolderAlertSettings.Default, so the rows always
        /// get a non-null source.
        /// </summary>
        public void Init(FolderAlertSettings settings, StressSettingsManager oStressSettingsManager)
        {
            _stressSettingsManager = oStressSettingsManager;
            if (settings == null)
            {
                settings = (FolderAlertSettings)FolderAlertSettings.Default;
            }

            _curretnSettings = ConfigManager.CloneElement<FolderAlertSettings>(settings);

            alertSettingsLow.Init(_curretnSettings.Low, "Low", _stressSettingsManager);
            alertSettingsLow.StressLevelSettingsChanged += new EventHandler<CounterChangedEventArgs>(alertSettings_StressLevelSettingsChanged);

            alertSettingsMedium.Init(_curretnSettings.Medium, "Medium", _stressSettingsManager);
            alertSettingsMedium.StressLevelSettingsChanged += new EventHandler<CounterChangedEventArgs>(alertSettings_StressLevelSettingsChanged);

            alertSettingsHigh.Init(_curretnSettings.High, "High", _stressSettingsManager);
            alertSettingsHigh.StressLevelSettingsChanged += new EventHandler<CounterChangedEventArgs>(alertSettings_StressLevelSettingsChanged);

            alertSettingsCritical.Init(_curretnSettings.Critical, "Critical", _stressSettingsManager);
            alertSettingsCritical.StressLevelSettingsChanged += new EventHandler<CounterChangedEventArgs>(alertSettings_StressLevelSettingsChanged);
        }

        /// <summary>
        /// One handler serves all four rows, so the caller is not told which level changed, only
        /// that an Update happened.
        /// </summary>
        private void alertSettings_StressLevelSettingsChanged(object sender, CounterChangedEventArgs e)
        {
            FireStressLevelSettingsChanged(AlertsSettingsChangeType.Update);
        }

        /// <summary>
        /// Any exception during the load is traced rather than thrown, and the finally block always
        /// clears _preventEvents.
        /// </summary>
        public void FillNewFolder(FolderAlertSettingsCached alertSettingsCache)
        {
            try
            {
                FolderAlertSettings alertSettings = alertSettingsCache.AlertSettings;

                cbxInherit.Checked = alertSettingsCache.Inherited;

                _inheritCaption = string.Empty;
                if (alertSettingsCache.Inherited)
                {
                    if (alertSettingsCache.DefinedOnFolder != null)
                    {
                        _inheritCaption = string.Format("Defined on folder {0}.", SetFirstLetterToUpperCase(alertSettingsCache.DefinedOnFolder.Path));
                    }

                    // This check comes second, so when both apply, "Default Configurations"
                    // replaces the folder caption.
                    if (alertSettingsCache.DefaultConfiguration)
                    {
                        _inheritCaption = "Default Configurations";
                    }


                    lblInherit.Text = _inheritCaption;
                    SetEnable(false);
                }
                else
                {
                    lblInherit.Text = _inheritCaption;
                    SetEnable(true);
                }

                // Events stay off from here until the finally block, covering the clone and all
                // four row reloads.
                _preventEvents = true;
                if (alertSettings == null)
                {
                    alertSettings = (FolderAlertSettings)FolderAlertSettings.Default;
                }
                _curretnSettings = ConfigManager.CloneElement<FolderAlertSettings>(alertSettings);

                alertSettingsLow.FillNewFolder(_curretnSettings.Low);
                alertSettingsMedium.FillNewFolder(_curretnSettings.Medium);
                alertSettingsHigh.FillNewFolder(_curretnSettings.High);
                alertSettingsCritical.FillNewFolder(_curretnSettings.Critical);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred during build panel of stress level.\r\n" + sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                _preventEvents = false;
            }

        }

        /// <summary>
        /// Capitalises the first letter of each backslash-separated segment. For example,
        /// "root\sub\" splits into "root", "sub" and "", is rebuilt as "Root\Sub\\", and after
        /// TrimEnd becomes "Root\Sub". A null path throws, and FillNewFolder's catch handles it.
        /// </summary>
        private string SetFirstLetterToUpperCase(string path)
        {
            string result = string.Empty;
            string[] paths = path.Split('\\');
            for (int i = 0, l = paths.Length; i < l; i++)
            {
                if (paths[i].Length > 0)
                {
                    paths[i] = paths[i].Substring(0, 1).ToUpper() + paths[i].Substring(1);
                }
                result += paths[i] + "\\";
            }

            result = result.TrimEnd(new[] { '\\' });
            return result;
        }


        #endregion //Init

        #region Events Handlers

        /// <summary>
        /// Checking the box raises Remove and disables the rows; unchecking raises Add and enables
        /// them. The event is raised before the rows change state.
        /// </summary>
        private void cbxInherit_CheckedChanged(object sender, EventArgs e)
        {
            if (cbxInherit.Checked)
            {
                lblInherit.Text = _inheritCaption;
                FireStressLevelSettingsChanged(AlertsSettingsChangeType.Remove);
                SetEnable(false);
            }
            else
            {
                lblInherit.Text = string.Empty;
                FireStressLevelSettingsChanged(AlertsSettingsChangeType.Add);
                SetEnable(true);
            }
        }

        /// <summary>
        /// Also dims the "Level Settings" label. cbxInherit and lblInherit stay enabled.
        /// </summary>
        private void SetEnable(bool enable)
        {
            alertSettingsCritical.Enabled = alertSettingsHigh.Enabled = alertSettingsLow.Enabled = alertSettingsMedium.Enabled = labelX1.Enabled = enable;
        }

        #endregion //Events Handlers
    }
}
