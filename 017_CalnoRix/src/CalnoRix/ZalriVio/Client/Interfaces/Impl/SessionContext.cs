using System;
using System.Collections.Generic;
using License.WS.Shared.DataContracts;
using CalnoRix.ZalriVio.Client.Jwt;
using CalnoRix.ZalriVio.Client.Login;
using UserManagement.CheckInData;
using UserManagement.DataContracts;
using UserManagement.EventSearcher;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Holds the current session context or state.
    /// </summary>
    public class SessionContext
    {
        /// <summary>
        /// The session id for this context.
        /// </summary>
        private Guid _sessionId;

        /// <summary>
        /// The cotrol up session.
        /// </summary>
        private ZalriVioSession _session;

        /// <summary>
        /// The identity context.
        /// </summary>
        private ZalriVioIdentityContext _identityContext;

        /// <summary>
        /// A collection of event search items.
        /// </summary>
        private EventSearchCollection _eventCollection;
        
        /// <summary>
        /// Stores the next check in message by 'message id' and the date-time when to send.
        /// </summary>
        public Dictionary<string, DateTime> CheckInMessages;
        private LicenseInfo _licenseInfo;
        private bool _isUserUsingRemoteDxSessionsLastDay;
        private JwtMeta _jwtMeta;
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionContext"/> class.
        /// </summary>
        /// <param name="session">The backend session</param>
        public SessionContext(ZalriVioSession session)
        {
            this.Session = session;
            // Each new context, including the one made by Reset, gets a fresh session id.
            this._sessionId = Guid.NewGuid();
            this.IdentityContext = new ZalriVioIdentityContext();
            this.LoginStateObject = new LoginStateObject(); 
            this.CheckinData = new CheckInData();
            this.AvailableOrganizations = new OrganizationInfoCollection();
            this.EventSearchOptions = new EventSearchCollection();
            this.CheckInMessages = new Dictionary<string, DateTime>();
            // Renewal starts enabled for every new context.
            this.RenewSessionEnabled = true;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the unique id of session considering possible Private Cloud customers
        /// </summary>
        public Guid SessionId
        {
            get { return this._sessionId; }
            private set { this._sessionId = value; }
        }

        /// <summary>
        /// Gets or sets the backend session.
        /// </summary>
        public ZalriVioSession Session
        {
            get { return this._session; }
            private set { this._session = value; }
        }

        /// <summary>
        /// Gets or sets the identity context.
        /// </summary>
        public ZalriVioIdentityContext IdentityContext
        {
            get { return this._identityContext; }
            private set { this._identityContext = value; }
        }

        /// <summary>
        /// Gets or sets a collection of event search items for this login-session.
        /// </summary>
        public EventSearchCollection EventSearchOptions
        {
            get { return this._eventCollection; }
            private set { this._eventCollection = value; }
        }

        public void ResetEventSearchOptions(IEnumerable<EventSearchItem> searchItems)
        {
            // The existing items are always cleared, so a null argument leaves the collection
            // empty.
            EventSearchOptions.Clear();
            if (searchItems != null)
            {
                foreach (var eventSearchItem in searchItems)
                    EventSearchOptions.Add(eventSearchItem);
            }
        }

        public LicenseInfo License
        {
            get { return _licenseInfo; }
            set { _licenseInfo = value; }
        }


        public bool IsUserUsingRemoteDxSessionsLastDay
        {
            get { return _isUserUsingRemoteDxSessionsLastDay; }
            set { _isUserUsingRemoteDxSessionsLastDay = value; }
        }

        /// <summary>
        /// Without license info, uploading is off; otherwise it needs an insights history depth of
        /// at least 1.
        /// </summary>
        public bool ShouldUploadFileByLicense => License == null ? false : License.InsightsHistoryDepth > 0;

        public JwtMeta JWTMeta
        {
            get { return _jwtMeta; }
            set { _jwtMeta = value; }
        }

        public void UpdateJwtToken(string token)
        {
            // Does nothing until SetJwtMeta has created the metadata, so the first token must go
            // through SetJwtMeta.
            if (JWTMeta != null)
                JWTMeta.JwtToken = token;
        }

        public void SetJwtMeta(string token, string url)
        {
            // Replaces the whole metadata object, so anyone holding the old one no longer sees
            // updates.
            JWTMeta = new JwtMeta { JwtToken = token, Url = url };
        }

        public void SetLicenseInfo(LicenseInfo licenseInfo)
        {
            License = licenseInfo;
        }

        public void SetRemoteDxSessions(bool isUserUsingRemoteDxSessionsLastDay)
        {
            IsUserUsingRemoteDxSessionsLastDay = isUserUsingRemoteDxSessionsLastDay;
        }

        /// <summary>
        /// The login state and check-in data start as new objects, but these setters also accept
        /// null.
        /// </summary>
        public LoginStateObject LoginStateObject { get; set; }

        /// <summary>
        /// Gets the login time state for this login session.
        /// </summary>
        public CheckInData CheckinData { get; set; }

        private bool _fastLogin;
        
        
        /// <summary>
        /// Gets/sets a value that indicates whether we selected fast login.
        /// </summary>
        public bool SetFastLogin { get { return this._fastLogin; } set { this._fastLogin = value; } }

        private bool _isSelectedOrg;

        /// <summary>
        /// Gets/sets a value that indicates whether the user selected an organization at login-time.
        /// </summary>
        public bool IsSelectedOrg { get { return this._isSelectedOrg; } set { this._isSelectedOrg = value; } }

        private bool _isSingleOrg;


        /// <summary>
        /// Gets/sets a value that indicates whether we are using an only org.
        /// </summary>
        public bool IsSingleOrg { get { return this._isSingleOrg; } set { this._isSingleOrg = value; } }

        private bool _isNewOrg;

        /// <summary>
        /// Gets or sets a value that indicates whether the last created org was created in this login session,
        /// and SysLogin was needed, meaning automatic-fast-login for resuming same session isn't an option anymore.
        /// </summary>
        public bool IsNewOrg { get { return this._isNewOrg; } set { this._isNewOrg = value; } }

        private bool _isCachedCookies;

        /// <summary>
        /// Gets/sets a value that indicates whether we are working with cached cookies.
        /// </summary>
        public bool IsCachedCookies { get { return this._isCachedCookies; } set { this._isCachedCookies = value; } }

        private DateTime _lastLoginTime;

        /// <summary>
        /// Gets/sets a vlaue that indicates the time of the last login for this session.
        /// </summary>
        public DateTime LastLoginTime { get { return this._lastLoginTime; } set { this._lastLoginTime = value; } }
        
        private bool _isUserDismissedCloudServices;

        /// <summary>
        /// Gets or sets a value that indicates if the user dismissed from displaying the cloud-services notification.
        /// </summary>
        public bool IsUserDismissedCloudServices 
        {
            get { return this._isUserDismissedCloudServices; }
            set { this._isUserDismissedCloudServices = value; }
        }
        
        private bool _recoverLoginMode;
        /// <summary>
        /// Sets and Gets the recover login mode for the session
        /// </summary>
        public bool recoverLoginMode
        {
            get { return _recoverLoginMode; }
            set { _recoverLoginMode = value; }
        }

        private bool _isSelectedOrgNew;

        /// <summary>
        /// Gets/sets a value that indicates whether we selected an organiztion after some form of organization validation.
        /// </summary>
        public bool IsSelectedOrgNew { get { return this._isSelectedOrgNew; } set { this._isSelectedOrgNew = value; } }

        /// <summary>
        /// Gets/sets a vlaue that indicates whether we are working with cached login-mode for this session.
        /// </summary>
        private bool _cachedLoginMode;

        public bool CachedLoginMode { get { return this._cachedLoginMode; } set { this._cachedLoginMode = value; } }

        /// <summary>
        /// RenewSessionEnabled 
        /// </summary>
        private bool _renewSessionEnabled;
        /// <summary>
        /// Gets or sets a value that indicated whether the renew service is running.
        /// </summary>
        public bool RenewSessionEnabled { get { return this._renewSessionEnabled; } set { this._renewSessionEnabled = value; } }

        /// <summary>
        /// Gets or sets a collection of available organizations we can login into.
        /// </summary>
        public OrganizationInfoCollection AvailableOrganizations { get; set; }
        
        private bool _unlistedOrgsFound;
        
        /// <summary>
        /// Gets or sets a value that indicates whether unlisted organizations were found.
        /// </summary>
        public bool UnlistedOrganizationsFound { get { return this._unlistedOrgsFound; } set { this._unlistedOrgsFound = value; } }
        #endregion

        /// <summary>
        /// Adds a new check-in message for sending in the login-session.
        /// For example, we want to send out a check-in message when the license property changes.
        /// </summary>
        /// <param name="sMessageId">The unique message id.</param>
        /// <param name="dateTime">The UTCN date-time to send the check-message.</param>
        public void AddCheckInMessageIfNeeded(string sMessageId, DateTime dateTime)
        {
            // The first time registered for an id wins, so a later call with the same id cannot
            // move its send time.
            if (!this.CheckInMessages.ContainsKey(sMessageId))
            {
                this.CheckInMessages.Add(sMessageId, dateTime);
            }
        }

    }
}
