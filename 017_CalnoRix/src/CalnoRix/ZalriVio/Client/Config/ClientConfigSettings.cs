/*
 * Holds the client's main-window display choices as twenty boolean flags, each backed by a private
 * field, plus a small wrapper that carries table column settings. A preferences object is created
 * empty, from the Default factory, or as a copy of another through the copy constructor, which
 * calls Set. Set overwrites every flag on an existing instance, so a caller can reset one in
 * place. CompareValuesAreEqual finds the public instance properties by reflection, so a new flag
 * is compared without editing it, while Set and Default list each flag by hand.
 */
using System;
using System.Windows.Forms;
using libCalnoRixCommonLIB;
using CalnoRix.Configuration;
using System.Xml.Serialization;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;

namespace CalnoRix.ZalriVio.Client.Config
{
    /// <summary>
    /// A mutable settings object with no validation; an instance built with the parameterless
    /// constructor starts with all twenty flags false until Default or Set supplies other values.
    /// </summary>
    public class MainViewPreferences
    {
        public MainViewPreferences() { }

        /// <summary>
        /// Copy constructor: afterwards the new instance shares no state with currentSettings,
        /// since only bool values are copied; a null argument fails inside Set with a
        /// NullReferenceException.
        /// </summary>
        public MainViewPreferences(MainViewPreferences currentSettings)
        {
            Set(currentSettings);
        }

        /// <summary>
        /// Copies all twenty flags one by one onto this instance; because they are value-type
        /// bools, later changes to other do not show up here, and passing null throws on the first
        /// read.
        /// </summary>
        public void Set(MainViewPreferences other)
        {
            AllowGrouping = other.AllowGrouping;
            CollapseActionsPane = other.CollapseActionsPane;
            CollapseRibbon = other.CollapseRibbon;
            HideActionsPane = other.HideActionsPane;
            HideComputersDomain = other.HideComputersDomain;
            HideNavigationBar = other.HideNavigationBar;
            HideNavigationHistory = other.HideNavigationHistory;
            ShowSystemSessions = other.ShowSystemSessions;
            HideConfigurationErrorBalloon = other.HideConfigurationErrorBalloon;
            HideDisconnectedComputers = other.HideDisconnectedComputers;
            ShowParentGridView = other.ShowParentGridView;
            HideComputersWithErrors = other.HideComputersWithErrors;
            HideUnmanagedVMs = other.HideUnmanagedVMs;
            HideUnmanagedSessions = other.HideUnmanagedSessions;
            ShowPoweredOffComputers = other.ShowPoweredOffComputers;
            HideAddXDSite = other.HideAddXDSite;
            HideApplications = other.HideApplications;
            ShowRecommendationsForNonStressedMetrics = other.ShowRecommendationsForNonStressedMetrics;
            HidePublishedApplications = other.HidePublishedApplications;
            HideImportingMonitorCredentialsMessagePopup = other.HideImportingMonitorCredentialsMessagePopup;
        }

        public bool HideNavigationBar
        {
            get => hideNavigationBar;
            set => hideNavigationBar = value;
        }

        public bool HideNavigationHistory
        {
            get => hideNavigationHistory;
            set => hideNavigationHistory = value;
        }

        public bool ShowSystemSessions
        {
            get => showSystemSessions;
            set => showSystemSessions = value;
        }

        public bool AllowGrouping
        {
            get => allowGrouping;
            set => allowGrouping = value;
        }

        public bool HideComputersDomain
        {
            get => hideComputersDomain;
            set => hideComputersDomain = value;
        }

        public bool HideActionsPane
        {
            get => hideActionsPane;
            set => hideActionsPane = value;
        }

        public bool HideConfigurationErrorBalloon
        {
            get => hideConfigurationErrorBalloon;
            set => hideConfigurationErrorBalloon = value;
        }

        public bool HideDisconnectedComputers
        {
            get => hideDisconnectedComputers;
            set => hideDisconnectedComputers = value;
        }

        public bool ShowParentGridView
        {
            get => showParentGridView;
            set => showParentGridView = value;
        }

        public bool HideComputersWithErrors
        {
            get => hideComputersWithErrors;
            set => hideComputersWithErrors = value;
        }

        public bool ShowPoweredOffComputers
        {
            get => showPoweredOffComputers;
            set => showPoweredOffComputers = value;
        }

        public bool HideUnmanagedVMs
        {
            get => hideUnmanagedVMs;
            set => hideUnmanagedVMs = value;
        }

        public bool HideUnmanagedSessions
        {
            get => hideUnmanagedSessions;
            set => hideUnmanagedSessions = value;
        }

        public bool CollapseActionsPane
        {
            get => collapseActionsPane;
            set => collapseActionsPane = value;
        }

        public bool CollapseRibbon
        {
            get => collapseRibbon;
            set => collapseRibbon = value;
        }

        public bool HideAddXDSite
        {
            get => hideAddXDSite;
            set => hideAddXDSite = value;
        }

        public bool HidePublishedApplications
        {
            get => hidePublishedApplications;
            set => hidePublishedApplications = value;
        }

        public bool HideApplications
        {
            get => hideApplications;
            set => hideApplications = value;
        }

        public bool ShowRecommendationsForNonStressedMetrics
        {
            get => showRecommendationsForNonStressedMetrics;
            set => showRecommendationsForNonStressedMetrics = value;
        }

        public bool HideImportingMonitorCredentialsMessagePopup
        {
            get => hideImportingMonitorCredentialsMessagePopup;
            set => hideImportingMonitorCredentialsMessagePopup = value;
        }

        /// <summary>
        /// Builds a new instance on every read, so callers may change the result without affecting
        /// later calls to Default.
        /// </summary>
        public static MainViewPreferences Default
        {
            get
            {
                // Only four flags here differ from a freshly constructed instance:
                // ShowParentGridView, ShowPoweredOffComputers,
                // ShowRecommendationsForNonStressedMetrics and CollapseActionsPane are true.
                // CollapseRibbon is not listed and so keeps the bool default of false.
                var result = new MainViewPreferences
                {
                    AllowGrouping = false,
                    HideNavigationBar = false,
                    HideNavigationHistory = false,
                    ShowSystemSessions = false,
                    HideComputersDomain = false,
                    HideActionsPane = false,
                    HideConfigurationErrorBalloon = false,
                    HideDisconnectedComputers = false,
                    ShowParentGridView = true,
                    HideComputersWithErrors = false,
                    ShowPoweredOffComputers = true,
                    HideUnmanagedVMs = false,
                    HideUnmanagedSessions = false,
                    HideAddXDSite = false,
                    HidePublishedApplications = false,
                    HideApplications = false,
                    ShowRecommendationsForNonStressedMetrics = true,
                    CollapseActionsPane = true,
                    HideImportingMonitorCredentialsMessagePopup = false
                };

                return result;
            }
        }

        private bool hideNavigationBar;
        private bool hideNavigationHistory;
        private bool showSystemSessions;
        private bool allowGrouping;
        private bool hideComputersDomain;
        private bool hideActionsPane;
        private bool hideConfigurationErrorBalloon;
        private bool hideDisconnectedComputers;
        private bool showParentGridView;
        private bool hideComputersWithErrors;
        private bool hideUnmanagedVMs;
        private bool hideUnmanagedSessions;
        private bool showPoweredOffComputers;
        private bool collapseActionsPane;
        private bool collapseRibbon;
        private bool hideAddXDSite;
        private bool hideApplications;
        private bool showRecommendationsForNonStressedMetrics;
        private bool hidePublishedApplications;
        private bool hideImportingMonitorCredentialsMessagePopup;

        /// <summary>
        /// Compares the values of all the properties and return true if equal
        /// </summary>
        /// <param name="oMainViewPreferences"></param>
        /// <returns></returns>
        public bool CompareValuesAreEqual(MainViewPreferences oMainViewPreferences)
        {
            var typeof_MainViewPreferences = typeof(MainViewPreferences);
            // BindingFlags.Instance leaves out static members such as Default, so only the twenty
            // flag properties are read. Each getter is invoked by reflection on both objects; a
            // null argument makes GetValue throw a TargetException rather than return false.
            foreach (var oProperty in typeof_MainViewPreferences.GetProperties(System.Reflection.BindingFlags.Public |
                                                                               System.Reflection.BindingFlags.Instance))
            {
                var valThis = oProperty.GetValue(this, null);
                var valOther = oProperty.GetValue(oMainViewPreferences, null);
                // valThis is a boxed bool and never null, so Equals compares values, not
                // references, and the loop stops at the first differing flag it reaches. For
                // example, Default compared with a freshly constructed instance returns false
                // because ShowParentGridView is true on one and false on the other.
                if (valThis.Equals(valOther) == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Wraps one TablesColumnsSettings value so it can be passed around or replaced as a unit
    /// through the settable TablesSettings property.
    /// </summary>
    public class TableViewHelper
    {
        public TableViewHelper()
        {
            // With no argument, TablesSettings falls back to TablesColumnsSettings.Default, so the
            // property is populated when nothing is supplied.
            TablesSettings = TablesColumnsSettings.Default;
        }

        public TableViewHelper(TablesColumnsSettings tablesSettings)
        {
            // Stores exactly what is passed, with no null check, so passing null leaves
            // TablesSettings null.
            TablesSettings = tablesSettings;
        }

        public TablesColumnsSettings TablesSettings { get; set; }
    }
}
