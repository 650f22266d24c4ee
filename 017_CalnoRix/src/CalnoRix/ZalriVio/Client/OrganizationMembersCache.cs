/*
 * Keeps an in-memory copy of the current organization's members, held in three parallel views: an
 * ordered list, a dictionary keyed by user id, and a case-insensitive email set. All three views
 * are guarded by locking the list. BeginRefreshCache sends a GetOrgMembers request through the
 * session provider, which later calls OnGetOrgMembers. That callback rebuilds the views, stamps
 * the refresh time, recomputes the alert flags, updates the notification provider's activation
 * state, runs the caller's WaitCallback carried in the request Tag, and raises
 * OrganizationMembersValidated on the main thread. ResetOrganizationMembers fills the views
 * directly, and the permission updates block until their request completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriVio.WCFConnector.Engines;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.General;
using CalnoRix.Services;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// <para>Caching </para>
    /// </summary>
    public class OrganizationMembersCache : IOrganizationManager
    {
        /// <summary>
        /// Ordered member list, in server order. It is also the lock object for all three
        /// collections and for the alert flags.
        /// </summary>
        readonly List<UserMonitorInfo> _orgMembersList;
        /// <summary>
        /// Lookup by user id. If two members share a UserId, the later one overwrites the earlier
        /// here, while the list keeps both.
        /// </summary>
        readonly Dictionary<Guid, UserMonitorInfo> _orgMemberIdDic;
        readonly HashSet<String> _orgMemberEmails;
        readonly ZalriVioSessionProvider _sessionProvider;
        static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts at DateTime.MinValue so that Valid is false until the first fill.
        /// </summary>
        DateTime _lastRefreshTime;
        static readonly TimeSpan CACHE_VALID_PERIOD = TimeSpan.FromMinutes(10);
        public bool Valid
        {
            // Example: after a refresh at 09:00 this is true until 09:10 and false from exactly
            // 09:10, because the comparison must be strictly greater. With MinValue plus ten
            // minutes it is never true.
            get { return _lastRefreshTime.Add(CACHE_VALID_PERIOD).CompareTo(DateTime.Now) > 0; }
        }
        public OrganizationMembersCache(ZalriVioSessionProvider sessionProvider)
        {
            _sessionProvider = sessionProvider;
            _orgMembersList = new List<UserMonitorInfo>();
            _orgMemberIdDic = new Dictionary<Guid, UserMonitorInfo>();
            _lastRefreshTime = DateTime.MinValue;
            _orgMemberEmails = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Both flags are recomputed by RefreshNotificationStatus and are true when at least one
        /// cached member has that alert type enabled.
        /// </summary>
        private bool _isNotificationEnable, _isMailEnable;
        public bool IsNotificationEnable
        {
            get { return _isNotificationEnable; }
        }
        public bool IsMailEnable
        {
            get { return _isMailEnable; }
        }

        public event EventHandler OrganizationMembersValidated;
        private void OnOrganizationMembersValidated()
        {
            if (OrganizationMembersValidated != null)
                OrganizationMembersValidated(this, EventArgs.Empty);
        }
        /// <summary>
        /// Completion callback for requests built in BeginRefreshCache. A null or failed response
        /// returns early and leaves the cache unchanged, but the finally block still runs. For a
        /// null response the Tag callback is skipped, while the event is still raised.
        /// </summary>
        private void OnGetOrgMembers(OperationResponse OpEngine)
        {
            _log.Debug($"OrganizationMembersCache:   OnGetOrgMembers  ENTER");
            try
            {

                if (OpEngine == null)
                {
                    _log.Debug($"OrganizationMembersCache:   OnGetOrgMembers  response == null");
                    return;
                }

                if (!OpEngine.Success)
                {
                    _log.ErrorFormat("OrganizationMembersCache:  Failed to obtain organization members information.\r\n{0}", OpEngine.ErrorDescription);
                    return;
                }



                // The views are cleared before the response type is checked. A response of neither
                // known type therefore leaves the cache empty but still stamped as fresh.
                lock (_orgMembersList)
                {
                    var loginResponse = OpEngine.Response as GetOrgMembersResponse;
                    _orgMembersList.Clear();
                    _orgMemberIdDic.Clear();
                    _orgMemberEmails.Clear();
                    if (loginResponse != null)
                    {
                        _orgMembersList.AddRange(loginResponse.OrgUsers);
                        foreach (var member in loginResponse.OrgUsers)
                        {
                            _orgMemberIdDic[member.UserId] = member;
                            _orgMemberEmails.Add(member.Mail);
                        }

                        // Only the public response type carries permissions. The private-cloud
                        // branch keeps whatever HRPermissions and OrganizationPermissions were set
                        // before.
                        HRPermissions = loginResponse.HRPermissions;
                        OrganizationPermissions = loginResponse.OrganizationPermissions;
                    }
                    else
                    {

                        var responseProx = OpEngine.Response as CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetOrgMembersResponse;
                        if (responseProx != null)
                        {
                            _orgMembersList.AddRange(responseProx.OrgUsers);
                            foreach (var member in responseProx.OrgUsers)
                            {
                                _orgMemberIdDic[member.UserId] = member;
                                _orgMemberEmails.Add(member.Mail);
                            }
                        }
                    }



                    _lastRefreshTime = DateTime.Now;

                    // Runs while this thread already holds the list lock. Monitor locks are
                    // reentrant, so the nested lock inside does not block.
                    RefreshNotificationStatus();

                    // Any exception from the notification provider or the session lookup is
                    // swallowed here, so it cannot skip the rest of the refresh.
                    try
                    {
                        INotificationProvider np = ServiceDirector.GetService<INotificationProvider>();
                        if (np != null)
                        {
                            UserMonitorInfo user = GetCurrentUser();
                            if (user != null)
                                np.AccountActivated = user.IsActivated;
                        }

                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error during get organization properties.\r\n" + sxDebug.GetRecursiveException(ex));

            }
            finally
            {
                // Runs after success, failure, a null response and any caught exception alike.
                var currentOperationRequest = OpEngine?.OperationRequest;
                if (currentOperationRequest != null)
                {
                    if (currentOperationRequest.Tag != null)
                    {
                        // Only a WaitCallback tag is invoked, with the response passed as its
                        // state. Exceptions from it are logged so that the event below is still
                        // raised.
                        if (currentOperationRequest.Tag is WaitCallback)
                        {
                            try
                            {
                                ((WaitCallback)currentOperationRequest.Tag).Invoke(OpEngine);
                            }
                            catch (Exception ex)
                            {
                                _log.Error("Error calling the organization members refresh callback", ex);
                            }
                        }
                    }
                }

                // The event is raised even when the refresh failed, so subscribers need to check
                // Valid or Count rather than assume new data.
                ApplicationRunner.RunOnMainThread((Action)delegate { OnOrganizationMembersValidated(); });
            }
        }

        /// <summary>
        /// Linear scan of the list, matched against the current session's account. It is called
        /// only from OnGetOrgMembers, which already holds the list lock.
        /// </summary>
        private UserMonitorInfo GetCurrentUser()
        {
            foreach (UserMonitorInfo user in _orgMembersList)
            {
                if (user.UserId == _sessionProvider.CurrentSession.AccountContext.Account.UserId)
                    return user;
            }
            return null;
        }

        /// <summary>
        /// Example: members with EmailAlertsEnable false and true give IsMailEnable true. An empty
        /// list leaves both flags false.
        /// </summary>
        private void RefreshNotificationStatus()
        {
            lock (_orgMembersList)
            {
                _isMailEnable = _isNotificationEnable = false;
                foreach (UserMonitorInfo user in _orgMembersList)
                {
                    if (user.EmailAlertsEnable)
                    {
                        _isMailEnable = true;
                        break;
                    }
                }

                foreach (UserMonitorInfo user in _orgMembersList)
                {
                    if (user.MobileAlertsEnable)
                    {
                        _isNotificationEnable = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// <para>Gets all organization members. </para>
        /// <para>If no organization member in the current organization, a empty list object will be returned. </para>
        /// </summary>
        /// <returns></returns>
        public OrgUsersCollection GetOrgMembers()
        {
            // Builds a new collection under the lock, so a later refresh does not change what the
            // caller holds.
            OrgUsersCollection orgMembers = new OrgUsersCollection();
            lock (_orgMembersList)
            {
                foreach (UserMonitorInfo userMonitorInfo in _orgMembersList)
                {
                    orgMembers.Add(userMonitorInfo);
                }
            }
            return orgMembers;
        }
        /// <summary>
        /// Asynchronous refresh organization members information.
        /// </summary>
        /// <returns></returns>
        public void BeginRefreshCache()
        {
            // The initiation result is discarded.
            var _refreshSuccessInitiated = BeginRefreshCache(null);
        }

        /// <summary>
        /// Asynchronous refresh organization members information.
        /// </summary>
        /// <returns>True - Refresh was successfully initiated, False otherwise</returns>
        public Boolean BeginRefreshCache(WaitCallback callback)
        {
            // In on-premises mode a request is sent even when the session is not online. Otherwise
            // an online session is required.
            bool InOnPremesesMode = ((IZalriVioModeDetectorDetector)Interfaces.Impl.Director.CloudDirector.Director).IsOnPremises;
            var session = _sessionProvider.CurrentSession;
            if (session == null)
            {
                _log.Debug($"OrganizationMembersCache:  session == null");
                return false;
            }
            bool session_isOnLine = (session.LoginMode == OnlineStatus.Online);
            if (!InOnPremesesMode && !session_isOnLine)
            {
                _log.Debug($"OrganizationMembersCache:  session == null  or  NOT  ONLINE,     session.LoginMode = {session.LoginMode}  returning...");
                return false;
            }

            _log.Debug($"OrganizationMembersCache: BEFORE sessionProvider.RefreshOrgMembers");
            // The caller's callback travels in Tag, and OnGetOrgMembers reads it back from the
            // response's OperationRequest.
            var opReq = new OperationRequest
            {
                Type = OperationType.GetOrgMembers,
                Request = new GetOrgMembersRequest { AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString() },
                CallBack = OnGetOrgMembers,
                Tag = callback
            };

            _sessionProvider.RefreshOrgMembers(opReq);
            _log.Debug($"OrganizationMembersCache: AFTER sessionProvider.RefreshOrgMembers");

            // True only means the request was handed to the provider, not that the refresh
            // succeeded.
            return true;
        }

        /// <summary>
        /// Clears the current cache.
        /// </summary>
        public void Clear()
        {
            // Resets the refresh time so that Valid becomes false. The owner, the permissions and
            // the other settable properties are left as they are.
            lock (_orgMembersList)
            {
                _orgMembersList.Clear();
                _orgMemberIdDic.Clear();
                _orgMemberEmails.Clear();
                _lastRefreshTime = DateTime.MinValue;
                _isMailEnable = _isNotificationEnable = false;
            }
        }

        /// <summary>
        /// Gets the organization member with the passed identifier.
        /// </summary>
        /// <param name="id">The identifier of the requested member.</param>
        /// <returns>If member found, the returned value will be the UserMonitorInfo instance for that user, otherwise null</returns>
        public UserMonitorInfo GetMemberById(String id)
        {
            lock (_orgMembersList)
            {
                // With an empty cache this returns null before id is parsed.
                if (_orgMembersList.Count == 0)
                {
                    _log.Debug($"OrganizationMembersCache :  GetMemberById failed:  _orgMembersList  IS EMPTY! ");
                    return null;
                }

                foreach (UserMonitorInfo um in _orgMembersList)
                {
                    // new Guid(id) parses the string on every iteration, and a string not in Guid
                    // format throws FormatException. This method scans the list rather than using
                    // _orgMemberIdDic.
                    if (um.UserId.CompareTo(new Guid(id)) == 0)
                    {
                        return um;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces the cache without a server call. A null collection leaves it empty, yet it is
        /// still stamped fresh, so Valid turns true.
        /// </summary>
        public void ResetOrganizationMembers(OrgUsersCollection orgUsers)
        {
            _log.Debug($"OrganizationMembersCache: ResetOrganizationMembers START");
            lock (_orgMembersList)
            {
                _orgMembersList.Clear();
                _orgMemberIdDic.Clear();
                _orgMemberEmails.Clear();

                if (orgUsers != null)
                {
                    _orgMembersList.AddRange(orgUsers);
                    foreach (var member in orgUsers)
                    {
                        _orgMemberIdDic[member.UserId] = member;
                        _orgMemberEmails.Add(member.Mail);
                    }
                }
                _lastRefreshTime = DateTime.Now;
                RefreshNotificationStatus();
            }
        }

        public int Count
        {
            get
            {
                lock (_orgMembersList)
                {
                    return _orgMembersList.Count;
                }
            }
        }

        /// <summary>
        /// Not assigned by any refresh path here; only the setter changes it.
        /// </summary>
        UserMonitorInfo _organizationOwner;
        public UserMonitorInfo OrganizationOwner
        {
            get { return _organizationOwner; }
            set { _organizationOwner = value; }
        }

        HistoricalReportingPermissions _hrPermissions;
        public HistoricalReportingPermissions HRPermissions
        {
            get { return _hrPermissions; }
            set { _hrPermissions = value; }
        }

        MultiOrgPermissions _MultiOrgPermissions;
        public MultiOrgPermissions OrganizationPermissions
        {
            get { return _MultiOrgPermissions; }
            set { _MultiOrgPermissions = value; }
        }

        /// <summary>
        /// Returns null without sending anything unless the session is online. Otherwise it blocks
        /// the calling thread until the request completes and returns the response.
        /// </summary>
        public OperationResponse UpdateHRPermissions(HistoricalReportingPermissions hrPermissions)
        {
            var session = _sessionProvider.CurrentSession;
            if (session == null || session.LoginMode != OnlineStatus.Online)
                return null;

            var opReq = new OperationRequest
            {
                Type = OperationType.UpdateHRPermissions,
                Request = new UpdateHRPermissionsRequest { HRPermissions = hrPermissions },
                CallBack = OnUpdateHRPermissions
            };
            // Stamps the organization and user onto the request. UpdateOrgPermissions does not
            // make this call.
            ZalriVioSession.SetOrganizationAndUser((BaseRequest)opReq.Request);

            _sessionProvider.UpdateHRPermissions(opReq);
            opReq.WaitForCompletion();
            return opReq.Response;
        }

        public OperationResponse UpdateOrgPermissions(MultiOrgPermissions orgPermissions)
        {
            var session = _sessionProvider.CurrentSession;
            if (session == null || session.LoginMode != OnlineStatus.Online)
                return null;

            var opReq = new OperationRequest
            {
                Type = OperationType.UpdateOrgPermissions,
                Request = new UpdateOrgPermissionsRequest { OrganizationPermissions = orgPermissions },
                CallBack = OnUpdateOrgPermissions
            };

            _sessionProvider.UpdateOrgPermissions(opReq);
            opReq.WaitForCompletion();
            return opReq.Response;
        }

        /// <summary>
        /// On success it stores the value from the request that was sent, not anything read from
        /// the server's reply.
        /// </summary>
        void OnUpdateHRPermissions(OperationResponse OpEngine)
        {
            try
            {
                if (OpEngine == null)
                    return;

                if (OpEngine.Success)
                {
                    var request = OpEngine.Request as UpdateHRPermissionsRequest;
                    HRPermissions = request.HRPermissions;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error during update historical reporting permissions.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Mirrors OnUpdateHRPermissions: on success it stores the organization permissions that
        /// were sent in the request.
        /// </summary>
        void OnUpdateOrgPermissions(OperationResponse OpEngine)
        {
            try
            {
                if (OpEngine == null)
                    return;

                if (OpEngine.Success)
                {
                    var request = OpEngine.Request as UpdateOrgPermissionsRequest;
                    OrganizationPermissions = request.OrganizationPermissions;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error during update historical reporting permissions.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        public Dictionary<String, String> GetSuffixesOfAllowedUsers()
        {
            var allowedUsersSuffixesDic = new Dictionary<String, String>();

            foreach (var memberId in HRPermissions.HistoricalReportingMembers)
            {
                UserMonitorInfo usInfo = null;
                if (_orgMemberIdDic.TryGetValue(memberId, out usInfo))
                {
                    var emailAndSuffix = usInfo.Mail.Split('@');
                    if (emailAndSuffix != null && emailAndSuffix.Length >= 2)
                    {
                        var suffix = emailAndSuffix[1];
                        allowedUsersSuffixesDic[suffix] = suffix;
                    }
                }
            }

            return allowedUsersSuffixesDic;

        }

        /// <summary>
        /// These settable properties are plain storage, and no method here reads or changes them.
        /// </summary>
        public byte[] ActivationKey { get; set; }

        public String OrgInfraGuid { get; set; }
        public LibUserManagement.DataContracts.Organization.DataUploadStatistics DataUploadStatistics { get; set; }

        public bool WasDataImportedToPortal { get; set; }

        public int AvailableReportsCount { get; set; }


        /// <summary>
        /// Returns false for an empty cache. Otherwise it is an exact, case-insensitive match
        /// against the email set, with no trimming.
        /// </summary>
        public bool IsOrganizationMemberEmailAddress(string email)
        {
            lock (_orgMembersList)
            {
                if (_orgMembersList.Count == 0)
                {
                    _log.Debug("OrganizationMembersCache :  IsOrganizationMemberEmailAddress failed:  _orgMembersList  IS EMPTY! ");
                    return false;
                }

                return _orgMemberEmails.Contains(email);
            }
        }

        /// <summary>
        /// Unlike IsOrganizationMemberEmailAddress, this trims both sides and scans the list, and
        /// the first match wins. Trim is called on email and on each member's Mail, so neither may
        /// be null once the cache is non-empty.
        /// </summary>
        public bool TryGetMemberIdByEmail(string email, out Guid? memberId)
        {
            lock (_orgMembersList)
            {
                memberId = null;
                if (_orgMembersList.Any())
                {
                    var userMonitorInfo = _orgMembersList.FirstOrDefault(e => string.Equals(email.Trim(), e.Mail.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (userMonitorInfo == null)
                        return false;
                    memberId = userMonitorInfo.UserId;
                    return true;
                }
                _log.Debug("OrganizationMembersCache : TryGetMemberIdByEmail failed: _orgMembersList IS EMPTY!");
                return false;
            }
        }
    }
}
