using System;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Jwt;
using CalnoRix.ZalriVio.SessionProviders;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Provides the ZalriVio application session state.
    /// </summary>
    public class ZalriVioSession
    {
        /// <summary>
        /// The current session.
        /// </summary>
        private static IZalriVioSessionProvider _sessionProvider;
        
        /// <summary>
        /// Current state of a session.
        /// The state is being held in 'OnlineStatus' data type and it being changed on user logging operations.
        /// Online– automatically reconnect to already logged in account;
        /// Busy - multi active session for same account.
        /// Away - no active session for same account – back after break;
        /// Off – don’t reconnect;
        /// </summary>
        private OnlineStatus _loginMode;

        /// <summary>
        /// The session provider.
        /// </summary>
        private IZalriVioSessionProvider _provider;

        /// <summary>
        /// Gets the session context.
        /// </summary>
        private SessionContext _sessionContext;

        /// <summary>
        /// event for making sure no operation will be completed until current session ends.
        /// </summary>
        private readonly ManualResetEvent _switchSessionEvent = new ManualResetEvent(true);

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="provider">The session provider.</param>
        public ZalriVioSession(IZalriVioSessionProvider provider)
        {
            // The provider is stored both on this instance and in the static field that Current
            // and UtcNow read, so the most recently constructed session decides what those static
            // members see.
            Provider = provider;
            _sessionProvider = provider;

            // The context is created last because it keeps a reference back to this session.
            SessionContext = new SessionContext(this);
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ZalriVioSession()
        { }

        /// <summary>
        /// Logins to the ZalriVio backend serice.
        /// </summary>
        public void Login()
        {
            // Resetting the event first makes WaitForSessionToEnd block from the start of the
            // login until Reset signals it again.
            _switchSessionEvent.Reset();
            Provider.Login(this);
        }

        /// <summary>
        /// Logs off from the ZalriVio backend service.
        /// </summary>
        public void LogOff()
        {
            // Resetting before the provider call means waiters stay blocked while the logoff runs;
            // only Reset sets the event again.
            var _ = _switchSessionEvent.Reset();
            Provider.LogOff(this);
        }

        /// <summary>
        /// Renews the session.
        /// </summary>
        public void RenewSession()
        {
            Provider.RenewSession(this);
        }

        public void CheckIn()
        {
            // The console engine supplies the license cache and restrictions manager that are
            // passed to the provider, and the last argument is always false here.
            var paConsoleEngine = this.Provider.GetConsoleEngine();

            this.Provider.Checkin(
                this,
                paConsoleEngine.LicenseCacheObject,
                paConsoleEngine.RestrictionsManager,
                false);
        }

        public void SimulateLogin()
        {
            this.Provider.SimulateLogin(this);
        }

        public async Task<bool> SimulateLoginAsync()
        {
            return await this.Provider.SimulateLoginAsync(this);
        }

        /// <summary>
        /// Gets/upadtes state of the current session.
        /// The state is being held in 'OnlineStatus' data type and it being changed on user logging operations.
        /// Online– automatically reconnect to already logged in account;
        /// Busy - multi active session for same account;
        /// Away - no active session for same account – back after break;
        /// Off – don’t reconnect;
        /// </summary>
        public OnlineStatus LoginMode
        {
            get { return _loginMode; }
            set
            {
                // The field is never written here; the provider gets the change and is expected to
                // store it through SetLoginModeInternal, so setting an equal value does nothing.
                if (_loginMode != value)
                {
                    Provider.ChangeSessionState(this, value);
                }
            }
        }

        /// <summary>
        /// Sets the stored login mode without notifying the provider.
        /// </summary>
        /// <param name="loginMode">The new login mode.</param>
        internal void SetLoginModeInternal(OnlineStatus loginMode)
        {
            _loginMode = loginMode;
        }

        /// <summary>
        /// Gets the session provider of this session.
        /// </summary>
        public IZalriVioSessionProvider Provider
        {
            get { return _provider; }
            private set { _provider = value; }
        }

        /// <summary>
        /// Private cloud is decided only by the provider's runtime type.
        /// </summary>
        public bool IsPrivateCloud => Provider is PrivateCloudSessionProvider;

        /// <summary>
        /// Gets/sets the session context.
        /// </summary>
        public SessionContext SessionContext
        {
            get { return _sessionContext; }
            private set { _sessionContext = value; }
        }

        /// <summary>
        /// Gets the identity context.
        /// </summary>
        public ZalriVioIdentityContext IdentityContext => SessionContext.IdentityContext;

        /// <summary>
        /// Gets the organization context.
        /// </summary>
        public virtual OrganizationContext OrganizationContext => IdentityContext.OrgContext;
        
        /// <summary>
        /// Gets the account context.
        /// </summary>
        public AccountContext AccountContext => IdentityContext.AccountContext;

        /// <summary>
        /// Null when no JWT metadata has been set, for example right after a Reset.
        /// </summary>
        public string Jwt => SessionContext.JWTMeta?.JwtToken;


        public CalnoRix.Security.Sessions.IOrganizationEncryptor GetOrganizationEncryptor()
        {
            return this.Provider.GetOrganizationEncryptor();
        }

        public CalnoRix.Core.CalnoRix.Crypto.ISessionEncryptor GetSessionEncryotor()
        {
            return this.Provider.GetSessionEncryptor();
        }

        /// <summary>
        /// Performs a session reset.
        /// </summary>
        public void Reset()
        {
            // The mode goes through the provider before the context is replaced, so the provider
            // still sees the old context.
            LoginMode = OnlineStatus.Online;

            SessionContext = new SessionContext(this);
            // Setting the event releases any thread blocked in WaitForSessionToEnd by Login or
            // LogOff.
            var _ = _switchSessionEvent.Set();
        }

        /// <summary>
        /// Gets the current session.
        /// </summary>
        public static ZalriVioSession Current
        {
            get
            {
                try
                {
                    // An ArgumentException from the provider is reported as "no current session"
                    // rather than thrown.
                    return _sessionProvider?.CurrentSession;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the UTCN date-time.
        /// </summary>
        /// <returns>Returns the UTCN date-time.</returns>
        public static DateTime UtcNow
        {
            get
            {
                var sess = _sessionProvider;

                // Falls back to the local clock only when no provider has been registered yet.
                return sess == null ? DateTime.UtcNow : sess.GetUniversalTime(sess.GetCurrentTime());
            }
        }

        /// <summary>
        /// Sets the organization and acount on a base request object.
        /// </summary>
        /// <param name="req">The request object.</param>
        public static void SetOrganizationAndUser(BaseRequest req)
        {
            // Each id is copied only when its whole chain is non-null; otherwise the request field
            // is left unchanged.
            if (Current != null && Current.AccountContext != null && Current.AccountContext.Account != null)
                req.gUserId = Current.AccountContext.Account.UserId;

            if (Current != null && Current.OrganizationContext != null && Current.OrganizationContext.Organization != null)
                req.gOrganizationID = Current.OrganizationContext.Organization.OrganizationId;
        }

        public void WaitForSessionToEnd(int timeout)
        {
            // The result of the wait is ignored, so a timeout returns just as a completed session
            // end does.
            _switchSessionEvent.WaitOne(timeout);
        }
    }
}
