/*
 * Extends the login interruption contract with the login engine, session, mode and process flags,
 * and calls to log in, load configuration, cancel, recover errors and start callback-based
 * operations.
 */
using ZalriVio.WCFConnector.Engines;
using libCalnoRixCommon.CalnoRix.Threading;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using UserManagement.DataContracts;

namespace paConsole.UI.LoginWizards
{
    public interface ILogonSessionController : ILoginInterupted
    {
        LogInEngine LoginEngine { get; }
        OnlineStatus LoginMode { get; }
        ZalriVioSession CurrentSession { get; }
        bool IsInLoginProcess { get; }
        /// <summary>
        /// Returns an OperationRequest and also takes a callback for the response.
        /// </summary>
        OperationRequest StartOperation(OperationType type, object request, OperationResponseCallBack callback);
        void SetMainThreadRunspaceProvider(IProvideRunspace runspaceProvider);
        void LoginToOrganization(OrganizationInfo organizationInfo);
        void TraceLoginServerInfo();
        /// <summary>
        /// shouldGenerateNewPassword is false when the caller omits it.
        /// </summary>
        void LoginUser(string user, string password, bool shouldGenerateNewPassword = false);
        void LoadConfiguration();
        void CancelLogin();
        bool IsProcessFirstLogin { get; }
        bool TryRecoverLoginError();
        bool IsInLogOffState { get; }
    }
}
