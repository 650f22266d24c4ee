/*
 * Login wizard views; None is -1, just below the 0 at which EvaluationWelcome starts.
 */
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using libCalnoRixCommon.CalnoRix.Threading;
using libCalnoRixCommonGUI.CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.Core.CalnoRix.Nullables;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Licensing;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Common;
using UserManagement.DataContracts;
using Timer = System.Threading.Timer;

namespace paConsole.UI.LoginWizards
{
    public enum LoginViews
    {
        None = -1,
        /// <summary>
        /// From here values count up by one, ending with SecuredLoginBlockedUserPrompt at 22, so
        /// inserting a member renumbers every later view.
        /// </summary>
        EvaluationWelcome,
        BadKeyStore,
        SetDomain,
        CreateOrganization,
        SelectOrganization,
        Registration,
        Eula,
        LoginUser,
        CreateOfflineRequest,
        SubmitOfflineRequest,
        OfflineLogin,
        LoggingOff,
        PasscodeActivation,
        AskOverrideConfiguration,
        ConfiguartionUpgradeProgress,
        ConfigurationImportError,
        ServerUnavailable,
        UpdateSoftware,
        UpdateSoftwareProgress,
        UpdateSoftwareError,
        WaitingForOrgCreation,
        SecuredLoginOwnerPrompt,
        SecuredLoginBlockedUserPrompt
    }
}
