/*
 * Session provider contract for the client. It creates, logs in, renews, checks in and logs off
 * sessions, holds account and organization passwords and their encryptors, and exposes events for
 * forced logoff, mode changes, simulated logins and check-in end. The PrivateOperationType enum
 * names the server operations the client can perform.
 */
using System;
using System.Threading.Tasks;
using Common.Enums;
using ZalriVio.Auditing;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Properties;
using CalnoRix.ZalriVio.Configurations;
using CalnoRix.ZalriVio.Configurations.Data;
using CalnoRix.ZalriVio.Login;
using CalnoRix.ZalriVioEvents;
using CalnoRix.Core.CalnoRix.Crypto;
using CalnoRix.Security.Sessions;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.SessionProviders
{
    /// <summary>
    /// Disposable, so whoever creates a provider must dispose it when finished.
    /// </summary>
    public interface IZalriVioSessionProvider : IDisposable
    {
        string ProviderName { get; }

        paConsoleEngine GetConsoleEngine();

        ZalriVioSession CreateSession();

        void Login(ZalriVioSession session);

        void LogOff(ZalriVioSession session);

        void RenewSession(ZalriVioSession session);

        /// <summary>
        /// resetUserGuid defaults to false, so callers that omit it keep the existing user identity
        /// setting.
        /// </summary>
        void Checkin(ZalriVioSession session, Client.RestrictionsManager.LicenseCachedObject licenseCache, global::ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false);

        void SimulateLogin(ZalriVioSession session);

        /// <summary>
        /// Awaitable form of SimulateLogin whose result reports success as a bool.
        /// </summary>
        Task<bool> SimulateLoginAsync(ZalriVioSession session);

        LicenseUsageInfo RefreshLicense(ZalriVioSession session);

        ZalriVioSession CurrentSession { get; }

        ISessionEncryptor GetSessionEncryptor();

        void StoreAccountPassword(Guid accountId, string password);

        string GetAccountPassword();

        void StoreOrganizationPassword(byte[] password);

        IOrganizationEncryptor GetOrganizationEncryptor();

        void ResetAccountPassword();

        void HandleSecurityError(InvalidTokenException exception);

        event EventHandler<SessionForceLogoffEventArgs> ForceLogoffOccurred;

        event EventHandler<SessionModeChangedEventArgs> SessionModeChanged;

        event EventHandler LoginSimulated;

        event EventHandler LoginSimulatedFailed;

        /// <summary>
        /// Returns a Task, so callers must await it to observe when the state change ends.
        /// </summary>
        System.Threading.Tasks.Task ChangeSessionState(ZalriVioSession session, OnlineStatus newStatue);

        void AddServicesConsumer(ICloudServicesConsumer consumer);

        void RemoveServicesConsumer(ICloudServicesConsumer consumer);

        /// <summary>
        /// Handler-based way to attach to check-in completion, next to the CheckInEnded event
        /// declared below.
        /// </summary>
        void SubscribeOnCheckInEnded(EventHandler del);

        void UnSubscribeOnCheckInEnded(EventHandler del);
        DateTime GetCurrentTime();
        /// <summary>
        /// Maps a time expressed in session time back to universal time.
        /// </summary>
        DateTime GetUniversalTime(DateTime sessionTime);
        event EventHandler CheckInEnded;
    }

    /// <summary>
    /// Members carry implicit values from 0 in declaration order, so ApplicationLogin is 0 and
    /// SimulateLogin is 7; inserting a member shifts every later value.
    /// </summary>
    public enum PrivateOperationType
    {
        ApplicationLogin,
        AcceptEULA,
        ApplicationLogOff,
        CheckInUser,
        GetWelteTia,
        CheckForNewVersion,
        QueryLicense,

        /// <summary>
        /// Test the ability of LOGIN with a simulated login
        /// </summary>
        SimulateLogin,
        ServiceUserLogin,
        GetOrgMembers,

        /// <summary>
        /// Test the ability of MONITOR with a simulated login
        /// </summary>
        SimulateLoginMonitor,
        DisableNotifications,
        UpdateUserDetails,
        InviteColleagues,
        PublishReport,
        SetOrganizationConfiguration,
        SendDirectEMail,
        StartTrialPeriodForAA,
        StartTrialPeriodForSolve,
        StartTrialPeriodForClientMetrics
    }
}
