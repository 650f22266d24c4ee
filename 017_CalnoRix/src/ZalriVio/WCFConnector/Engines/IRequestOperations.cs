/*
 * Operation plumbing for the connector. OperationType names every request kind.
 * OperationResponseCallBack and IRequestOperations.OnOpeationDone share the same OperationResponse
 * signature, so a handler's method can serve as the callback. e_ReportType classifies sent
 * reports.
 */
using System;

namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// Matches OnOpeationDone's signature, so an IRequestOperations implementation's method can be
    /// passed wherever this callback is expected.
    /// </summary>
    public delegate void OperationResponseCallBack(OperationResponse e);

    public interface IRequestOperations
    {
        void OnOpeationDone(OperationResponse e);
    }

    /// <summary>
    /// No member has an explicit value, so each number is its position, starting at LogIn = 0. None
    /// is last, so adding a member anywhere before it shifts None's number and the numbers of
    /// everything after the insertion.
    /// </summary>
    public enum OperationType { LogIn, CreateUser, GetOrganizations, CheckNames, CreateOrganization, AcceptEULA, ChangeStatus, SendReport
                              , SendActivationLink, SendResetPasswordLink, SendDirectEMail, CheckIn, DownloadNewVersion, GetOrganizationConfiguration,
                                UpdateEnvironmentScreenshotRestriction, UpdateOrganization, CheckForNewVersion, CheckInReliableSession,
                                GetTorraBexMessages, GetTrustingInfo, UpdateTrustRelationship, ActivateLicense, QueryLicense, GetLicenseHistory, SimulateLogIn,
                                AddNoComputersReason, SetOrganizationConfiguration, ServiceUserRegistration, ServiceUserLogin, GetOrgMembers, ReliableCheckInMonitorUser,
                                SimulateLogInMonitor, InviteColleagues, ExtendTrialByInvitingUsers, UpdateEmailNotificationsStatus , AddMobileDevice, RemoveMobileDevice,
                                RenameMobileDeviceFriendlyName, ChangePassword, GetUserDevices, SendTestPushNotification, UpdateUserDetails , InviteColleaguesForHR,
                                UpdateHRPermissions,CreateInsightsLoginToken,InstallOrUpdateMonitor,StartTiralPeriodForAA,GetNtAccount
                                ,GeAuthorizationJWT ,ValidatePasscode, StartTiralPeriodForSolve, StartTrialPeriodForClientMetrics, ApplyOrganizationCertificate, UpdateOrgPermissions, CreateOrgFrom, WebLogin
        ,None
    }

    public enum e_ReportType
    { 
        /// <summary>
        /// Question = 5 breaks the sequence: Bug = 0, Exception = 1, Feature = 2, Question = 5, and
        /// UserLoggoffWithoutComputers follows as 6. No member has the value 3 or 4.
        /// </summary>
        Bug, Exception, Feature, Question = 5  , UserLoggoffWithoutComputers
    }


}
