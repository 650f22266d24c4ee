using System;
using System.Threading;
using LibUserManagement.DataContracts.Organization;
using CalnoRix.ZalriVio.Client;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Fallback organization manager that reports nothing: no members, zero count, features off,
    /// and stub methods that return null, empty or false.
    /// </summary>
    public class OrganizationManagerAdapter : IOrganizationManager
    {
        public OrganizationManagerAdapter()
        {
        }

        /// <summary>
        /// Uses the registered IOrganizationManager service; when the lookup throws
        /// ArgumentException, a new adapter is returned each time, so its stored values are not
        /// shared between calls.
        /// </summary>
        static public IOrganizationManager OrganizationManager
        {
            get
            {
                IOrganizationManager orgManager = null;

                try
                {
                    orgManager = CalnoRix.Services.ServiceDirector.GetService<IOrganizationManager>();
                }
                catch (ArgumentException)
                {
                    orgManager = new OrganizationManagerAdapter();
                }

                return orgManager;
            }
        }

        #region IOrganizationManager Members

        public event EventHandler OrganizationMembersValidated;

        public virtual bool IsNotificationEnable
        {
            get { return false; }
        }

        public virtual bool IsMailEnable
        {
            get { return false; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual OrgUsersCollection GetOrgMembers()
        {
            return new OrgUsersCollection();
        }

        public virtual void BeginRefreshCache()
        {
        }

        /// <summary>
        /// Calls the callback at once on the caller's thread with a null state and reports success,
        /// because there is no cache to refresh.
        /// </summary>
        public virtual bool BeginRefreshCache(WaitCallback callback)
        {
            // A null callback throws here.
            callback(null);

            return true;
        }

        public virtual void Clear()
        {
        }

        public virtual UserMonitorInfo GetMemberById(string id)
        {
            return null;
        }

        public virtual void ResetOrganizationMembers(OrgUsersCollection orgUsers)
        {

        }

        /// <summary>
        /// The event is copied into no local before invoking, so a handler unsubscribed on another
        /// thread between the check and the call can cause a NullReferenceException.
        /// </summary>
        protected void FireOrganizationMembersValidated()
        {
            if (OrganizationMembersValidated != null)
            {
                OrganizationMembersValidated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each read returns a fresh empty UserMonitorInfo, and the value set is discarded.
        /// </summary>
        public UserMonitorInfo OrganizationOwner
        {
            get
            {
                return new UserMonitorInfo();
            }

            set
            { }
        }

        public MultiOrgPermissions OrganizationPermissions
        {
            get { return m_OrgPermissions; }
            set { m_OrgPermissions = value; }
        }

        public HistoricalReportingPermissions HRPermissions
        {
            get { return m_HRPermissions; }
            set { m_HRPermissions = value; }
        }

        public DataUploadStatistics DataUploadStatistics
        {
            get { return m_DataUploadOccurance; }
            set { m_DataUploadOccurance = value; }
        }

        public bool WasDataImportedToPortal
        {
            get { return m_WasDataImportedToPortal; }
            set { m_WasDataImportedToPortal = value; }
        }

        public int AvailableReportsCount
        {
            get { return m_AvailableReportsCount; }
            set { m_AvailableReportsCount = value; }
        }

        public string OrgInfraGuid
        {
            get { return m_OrgInfraGuid; }
            set { m_OrgInfraGuid = value; }
        }

        /// <summary>
        /// Returns null instead of a response, so callers must allow for a missing result.
        /// </summary>
        public global::ZalriVio.WCFConnector.Engines.OperationResponse UpdateOrgPermissions(MultiOrgPermissions orgPermissions)
        {
            return null;
        }

        public global::ZalriVio.WCFConnector.Engines.OperationResponse UpdateHRPermissions(HistoricalReportingPermissions hrPermissions)
        {
            return null;
        }

        public System.Collections.Generic.Dictionary<string, string> GetSuffixesOfAllowedUsers()
        {
            return new System.Collections.Generic.Dictionary<string, string>();
        }

        public byte[] ActivationKey
        {
            get { return m_ActivationKey; }
            set { m_ActivationKey = value; }
        }

        public bool IsOrganizationMemberEmailAddress(string email)
        {
            return false;
        }

        /// <summary>
        /// Always reports no match and sets memberId to null.
        /// </summary>
        public bool TryGetMemberIdByEmail(string email, out Guid? memberId)
        {
            memberId = default;
            return false;
        }

        #endregion

        #region Private data

        private MultiOrgPermissions m_OrgPermissions;
        private HistoricalReportingPermissions m_HRPermissions;
        private LibUserManagement.DataContracts.Organization.DataUploadStatistics m_DataUploadOccurance;
        private bool m_WasDataImportedToPortal;
        private int m_AvailableReportsCount;
        private string m_OrgInfraGuid;
        private byte[] m_ActivationKey;
        #endregion
    }
}
