/*
 * Holds the login flow's state for one console session and keeps a set of per-user flags in the
 * current user's registry hive. The constructor reads the stored flags through GetCUSettingFlag
 * and assigns them to properties whose setters write back through SetCUSettingFlag, so building an
 * instance both loads and rewrites some values. Other properties live only in memory and carry
 * page, upgrade and configuration choices that ResetLoginState returns to starting values. Further
 * helpers read and write EULA flags keyed by version string, and preference values such as the
 * last selected directory connection and whether the hide notification was shown.
 */
using CalnoRix.ZalriVio.Client.AppLoadTimeTracer;
using CalnoRix.ZalriVio.Client.CoreUI;
using CalnoRix.ZalriVio.Client.Customer;
using CalnoRix.ZalriVio.Client.FileSystemRegistry;
using CalnoRix.ZalriVio.Client.GUI;
using CalnoRix.ZalriVio.Client.Localization;
using CalnoRix.ZalriVio.Client.SystemTray;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.GUI;
using CalnoRix.ZalriVio.Console.ClientLib;
using CalnoRix.ZalriVio.Console.Export;
using CalnoRix.ZalriVio.Console.GUI;
using CalnoRix.ZalriVio.Console.RemoteAccess;
using CalnoRix.ZalriVio.Console.ServerInteractions;
using CalnoRix.ZalriVio.Console.StandardIntegrations;
using CalnoRix.ZalriVio.Console.ToolTabActions;
using CalnoRix.ZalriVio.ConsoleUI;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.Logic;
using CalnoRix.ZalriVio.MainViews;
using CalnoRix.ZalriVio.NodeDataActions;
using CalnoRix.ZalriVio.PropertiesGrid;
using CalnoRix.ZalriVio.TreeView;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.GUI.Login;
using CalnoRix.ZalriVio.Client.GUI.OfflineMode;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.ConsoleUI.Controls.Login;
using CalnoRix.ZalriVio.Encryption;
using CalnoRix.ZalriVio.Interfaces.Actions;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.NodeActions;
using System;
using System.ComponentModel;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Login
{
    /// <summary>
    /// Each instance reloads the persisted flags when it is built, so two instances can disagree in
    /// memory until one of them writes.
    /// </summary>
    public class LoginStateObject
    {
        /// <summary>
        /// Subkey under the current user hive that holds every flag read or written by
        /// GetCUSettingFlag and SetCUSettingFlag; the value names are the constants that follow.
        /// </summary>
        public static readonly string CONST_LoginInfo = @"Software\CalnoRix\ZalriVio\Console";
        /// <summary>
        /// The stored value name differs from the constant's name; areServersReachable reads it and
        /// setAsVersionOfDateChecked sets it to true.
        /// </summary>
        public static readonly string CONST_ServersReachable = "VersionUpToDate";
        public static readonly string CONST_IsUserInEvaluationMode = "IsUserInEvaluationMode";
        /// <summary>
        /// A separate subkey whose value names are license version strings rather than fixed names.
        /// </summary>
        public static readonly string CONST_EULA = @"Software\CalnoRix\ZalriVio\License Agreements";
        public static readonly string CONST_NeedEULASignature = "NeedEULASignature";
        public static readonly string CONST_UpgradeConfigurationDontShow = "UpgradeConfigurationDontShow";
        public static readonly string CONST_UseExistingConfigAlways = "UseExistingConfigAlways";
        public static readonly string CONST_AddedComputers = "AddedComputers";
        public static readonly string CONST_EnterToProduct = "EnterToProduct";
        public static readonly string CONST_UsedOfflineOnce = "UsedOfflineOnce";

        /// <summary>
        /// Raised on every assignment to InternetGuaranteed, including one that leaves the value
        /// unchanged.
        /// </summary>
        public event EventHandler InternaetGuarntiedChanged;

        /// <summary>
        /// Used only by the Preferences helpers; the other registry helpers discard their
        /// exceptions without logging.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool _mustUpgrade;

        public bool MustUpgrade
        {
            get { return _mustUpgrade; }
            set { _mustUpgrade = value; }
        }

        private UserManagement.DataContracts.NewVersionInfo _oNewVersionInfo;

        public UserManagement.DataContracts.NewVersionInfo oNewVersionInfo
        {
            get { return _oNewVersionInfo; }
            set { _oNewVersionInfo = value; }
        }
        private bool _internetGuaranteed;

        public bool InternetGuaranteed
        {
            get { return _internetGuaranteed; }
            // Assigning true also stores the reachable flag as true, while false changes only the
            // field and never clears the stored flag.
            set
            {
                _internetGuaranteed = value;
                if (value)
                {
                    setAsVersionOfDateChecked();
                }
                OnInternetGuaranteedEvent();
            }
        }

        /// <summary>
        /// The order of assignments matters because several setters write to the registry; if a
        /// step throws, the remaining steps are skipped and their fields keep their initial values.
        /// </summary>
        public LoginStateObject()
        {
            try
            {
                // Reads the stored reachable flag; when it is true, the setter writes true back
                // and raises the event, which reaches no handler because none can be attached yet.
                InternetGuaranteed = areServersReachable();
                SuccessfullLogin = true;
                // The value read here is written straight back by the setter, so the value ends up
                // stored even if it was absent before.
                UpgradeConfigurationDontShow = getUpgradeConfigurationDontShow();
                // These three setters write only on a false-to-true change, so a stored true is
                // not rewritten and a stored false leaves the registry as it was.
                AddedComputers = GetCUSettingFlag(CONST_AddedComputers);
                EnterToProduct = GetCUSettingFlag(CONST_EnterToProduct);
                UseExistingConfigAlways = GetCUSettingFlag(CONST_UseExistingConfigAlways);
                UsedOfflineOnce = GetCUSettingFlag(CONST_UsedOfflineOnce);
            }
            catch (Exception ex)
            {
            }
        }
        private bool _succesfullLogin;

        public bool SuccessfullLogin
        {
            get { return _succesfullLogin; }
            set
            {
                _succesfullLogin = value;
            }
        }

        private bool _upgradeConfigurationDontShow;

        public bool UpgradeConfigurationDontShow
        {
            get { return _upgradeConfigurationDontShow; }
            set
            {
                _upgradeConfigurationDontShow = value;
                setUpgradeConfigurationDontShow(_upgradeConfigurationDontShow);
            }
        }

        /// <summary>
        /// Unlike the flags below, every assignment to this property writes the value, false
        /// included.
        /// </summary>
        private bool _useExistingAlways = false;
        public bool UseExistingConfigAlways
        {
            get { return _useExistingAlways; }
            set
            {
                _useExistingAlways = value;
                SetCUSettingFlag(CONST_UseExistingConfigAlways, value);
            }
        }

        private bool _enterToProduct = false;
        public bool EnterToProduct
        {
            get { return _enterToProduct; }
            set
            {
                // Only a change from false to true is persisted; assigning false afterwards
                // changes this instance alone, and the stored flag stays true for the next
                // session.
                bool _prev = _enterToProduct;
                _enterToProduct = value;
                if (value && !_prev)
                    SetCUSettingFlag(CONST_EnterToProduct, value);
            }
        }

        private bool _addedComputers = false;
        public bool AddedComputers
        {
            get { return _addedComputers; }
            set
            {
                bool _prev = _addedComputers;
                _addedComputers = value;
                if (value && !_prev)
                    SetCUSettingFlag(CONST_AddedComputers, value);
            }
        }

        private bool _usedOfflineOnce = false;
        public bool UsedOfflineOnce
        {
            get { return _usedOfflineOnce; }
            set
            {
                bool _prev = _usedOfflineOnce;
                _usedOfflineOnce = value;
                if (value && !_prev)
                    SetCUSettingFlag(CONST_UsedOfflineOnce, value);
            }
        }

        /// <summary>
        /// CreateSubKey makes the subkey if it is missing, and GetValue returns defaultValue when
        /// the value name is absent; any exception leaves the default as the result.
        /// </summary>
        private static bool GetCUSettingFlag(string key, bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey CU_key = Registry.CurrentUser.CreateSubKey(CONST_LoginInfo))
                {
                    // A stored DWord converts to true when nonzero, so 1 gives true and 0 gives
                    // false; a missing value converts the default itself.
                    result = Convert.ToBoolean(CU_key.GetValue(key, defaultValue));
                }
            }
            catch (Exception ex)
            {
            }
            return result;
        }
        /// <summary>
        /// Creates the subkey when needed and stores the flag as a DWord, true as 1 and false as 0;
        /// failures are ignored, so the in-memory value can differ from the stored one.
        /// </summary>
        private static void SetCUSettingFlag(string key, bool value)
        {
            try
            {
                using (RegistryKey _keyCU = Registry.CurrentUser.CreateSubKey(CONST_LoginInfo))
                {
                    _keyCU.SetValue(key, value, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// A missing value reads as false, so a first run starts without InternetGuaranteed set.
        /// </summary>
        private static bool areServersReachable()
        {
            return GetCUSettingFlag(CONST_ServersReachable, false);
        }

        private static void setAsVersionOfDateChecked()
        {
            SetCUSettingFlag(CONST_ServersReachable, true);
        }

        /// <summary>
        /// Marks one license version by storing 1 under its version string; there is no exception
        /// handling, so registry errors reach the caller.
        /// </summary>
        public static void SetEULANeeded(string sLicenseVersion)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CONST_EULA))
            {
                key.SetValue(sLicenseVersion, 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Returns true only when a nonzero value exists for this version string; an unknown
        /// version reads as false, and registry errors propagate.
        /// </summary>
        public static bool GetEULANeeded(string sEULAVersion)
        {
            bool result = false;

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CONST_EULA))
            {
                result = Convert.ToBoolean(key.GetValue(sEULAVersion, false));
            }

            return result;
        }


        private PreviousPage _ePreviousPage;
        public PreviousPage ePreviousPage
        {
            get { return _ePreviousPage; }
            set
            {
                _ePreviousPage = value;
            }
        }

        private bool _IsUserHavePreviousSettings;
        public bool IsUserHavePreviousSettings
        {
            get
            {
                return _IsUserHavePreviousSettings;
            }
            set
            {
                _IsUserHavePreviousSettings = value;
            }
        }

        private bool _UseCloudService = false;
        public bool UseCloudService
        {
            get { return _UseCloudService; }
            set
            {
                _UseCloudService = value;
            }
        }
        private bool _publishedConfiguration;
        public bool PublishedConfiguration
        {
            get
            {
                return _publishedConfiguration;
            }
            set
            {
                _publishedConfiguration = value;
            }
        }

        private bool _ConfigurationOfflineRestrictionCrossed;
        public bool ConfigurationOfflineRestrictionCrossed
        {
            get
            {
                return _ConfigurationOfflineRestrictionCrossed;
            }
            set
            {
                _ConfigurationOfflineRestrictionCrossed = value;
            }
        }

        private bool _isApplicationMinimized;
        public bool IsApplicationMinimized
        {
            get
            {
                return _isApplicationMinimized;
            }
            set
            {
                _isApplicationMinimized = value;
            }
        }

        private OverrideConfig _eOverrideStatus;
        public OverrideConfig eOverrideStatus
        {
            get
            {
                return _eOverrideStatus;
            }
            set
            {
                _eOverrideStatus = value;
            }
        }

        private bool getUpgradeConfigurationDontShow()
        {
            return GetCUSettingFlag(CONST_UpgradeConfigurationDontShow, false);
        }

        private void setUpgradeConfigurationDontShow(bool upgradeConfigurationDontShow)
        {
            SetCUSettingFlag(CONST_UpgradeConfigurationDontShow, upgradeConfigurationDontShow);
        }

        /// <summary>
        /// Reads with OpenSubKey, which returns null rather than creating the Preferences subkey,
        /// so a missing subkey gives false without writing anything.
        /// </summary>
        public bool GetAllwaysUseThisADConnection()
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (_key == null)
                        return false;
                    return Convert.ToBoolean(_key.GetValue("AllwaysUseThisConnection", false));
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error during GetAllwaysUseThisConnection in ucSelectDomainConnection.", ex);
                return false;
            }

        }

        /// <summary>
        /// CreateSubKey is used here because writing needs the subkey to exist.
        /// </summary>
        public void SetAllwaysUseThisADConnection(bool use)
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.CreateSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    _key.SetValue("AllwaysUseThisConnection", use, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error during SetAllwaysUseThisConnection in frmSelectDomainConnection.", ex);
            }
        }


        /// <summary>
        /// A missing subkey or value gives an empty string, and an error is logged and also gives
        /// an empty string.
        /// </summary>
        public string GetLastSelectedADConnectionFQDN()
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (_key == null)
                        return string.Empty;
                    return Convert.ToString(_key.GetValue("LastSelectedFQDN", string.Empty));
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error during GetSelectedFQDN in ucSelectDomainConnection.", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// An empty or null FQDN removes the stored value instead of writing an empty string; any
        /// exception from the removal is logged here.
        /// </summary>
        public void SetLastSelectedADConnectionFQDN(string sFQDN)
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.CreateSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (string.IsNullOrEmpty(sFQDN) == true)
                        _key.DeleteValue("LastSelectedFQDN");
                    else
                        _key.SetValue("LastSelectedFQDN", sFQDN, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error during SetSelectedFQDN in frmSelectDomainConnection.", ex);
            }
        }

        /// <summary>
        /// Returns true unless the stored value equals exactly 1; a missing subkey, a missing
        /// value, any other number such as 2, and any error all give true.
        /// </summary>
        public bool ShowHideAppNotification()
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (_key == null)
                        return true;

                    if (Convert.ToInt32(_key.GetValue("applicationHideNotificationShown", 0)) != 1)
                        return true;

                    return false;
                }
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        /// <summary>
        /// Writes the 1 that makes ShowHideAppNotification return false from then on; errors are
        /// ignored, so the notification can be shown again.
        /// </summary>
        public void MarkHideAppNotificationShown()
        {
            try
            {
                using (RegistryKey _key = Registry.CurrentUser.CreateSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    _key.SetValue("applicationHideNotificationShown", 1, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The null check avoids invoking a delegate that has no subscribers.
        /// </summary>
        private void OnInternetGuaranteedEvent()
        {
            if (InternaetGuarntiedChanged != null)
                InternaetGuarntiedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resets only in-memory fields whose setters do not touch the registry; the persisted
        /// flags and InternetGuaranteed keep their values.
        /// </summary>
        public void ResetLoginState()
        {
            PublishedConfiguration = false;
            ePreviousPage = PreviousPage.CheckForNewVersion;
            MustUpgrade = false;
            UseCloudService = true;
            oNewVersionInfo = null;
            eOverrideStatus = OverrideConfig.UseExisting;
        }
    }
}
