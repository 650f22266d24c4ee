namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Collections.Generic;
    using global::ZalriVio.ConfigurationModels.Models.MonitorClients;
    using UserManagement.DataContracts;
    using UserManagement.DataContracts.Organization;
    using UserManagement.DataContracts.ServiceUser;
    using global::ZalriVio.WCFConnector.Engines;
    using LibUserManagement.DataContracts.Organization;

    /// <summary>
    /// Provides services to manage an Organization
    /// </summary>
    public interface IOrganizationManager
    {
        /// <summary>
        /// Whether notifications are enabled for the organization.
        /// </summary>
        bool IsNotificationEnable { get; }
        /// <summary>
        /// Whether mail is enabled for the organization.
        /// </summary>
        bool IsMailEnable { get; }
        /// <summary>
        /// Count of members in organization
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The owner of the organization.
        /// </summary>
        UserMonitorInfo OrganizationOwner { get; set; }

        /// <summary>
        /// Raised once the organization members have been validated.
        /// </summary>
        event EventHandler OrganizationMembersValidated;

        /// <summary>
        /// Gets the organization's members upto the time of last sync.
        /// the function returns highly performent collection eliminating the 
        /// excessive creation of objects and collection copy operations.
        /// if all memvers information is requried , consider calling <see cref="BeginRefreshCache()"/>
        /// first.
        /// </summary>
        OrgUsersCollection GetOrgMembers();

        /// <summary>
        /// Organization permissions held locally. UpdateOrgPermissions sends changes to the
        /// backend.
        /// </summary>
        MultiOrgPermissions OrganizationPermissions { get; set; }

        /// <summary>
        /// Historical reporting permissions held locally. UpdateHRPermissions sends changes to the
        /// backend.
        /// </summary>
        HistoricalReportingPermissions HRPermissions { get; set; }

        /// <summary>
        /// Statistics about data uploads.
        /// </summary>
        DataUploadStatistics DataUploadStatistics { get; set; }

        /// <summary>
        /// Whether data was imported to the portal.
        /// </summary>
        bool WasDataImportedToPortal { get; set; }

        /// <summary>
        /// Number of reports available.
        /// </summary>
        int AvailableReportsCount { get; set; }

        /// <summary>
        /// The organization's infrastructure identifier.
        /// </summary>
        string OrgInfraGuid { get; set; }

        /// <summary>
        /// updates the organization cache with all available members in the backend
        /// </summary>
        void BeginRefreshCache();
        /// <summary>
        /// Overload with a callback that runs when the refresh ends. The return value tells whether
        /// the refresh was started.
        /// </summary>
        bool BeginRefreshCache(System.Threading.WaitCallback callback);
        /// <summary>
        /// Clears the local Repository
        /// </summary>
        void Clear();

        /// <summary>
        /// gets an organization user by a given id
        /// </summary>
        /// <param name="id">the id of the user in the backend</param>
        /// <returns>the organization user , null in case user is not a user in thid organization</returns>
        UserMonitorInfo GetMemberById(string id);

        /// <summary>
        /// Checks the email against the cached members. Results go stale until the cache is
        /// refreshed.
        /// </summary>
        bool IsOrganizationMemberEmailAddress(string email);

        /// <summary>
        /// Gets user ID by its email
        /// </summary>
        /// <param name="email">An email that will be checked for membership in the current org </param>
        /// <returns>User ID if a user with the provided email exists in the current org, otherwise null</returns>
        bool TryGetMemberIdByEmail(string email, out Guid? memberId);

        /// <summary>
        /// Re-initialzies the members collection
        /// </summary>
        /// <param name="orgUsers"></param>
        void ResetOrganizationMembers(OrgUsersCollection orgUsers);

        /// <summary>
        /// Sends the permissions to the backend and returns the operation response.
        /// </summary>
        OperationResponse UpdateOrgPermissions(MultiOrgPermissions orgPermissions);

        /// <summary>
        /// Sends the historical reporting permissions to the backend and returns the operation
        /// response.
        /// </summary>
        OperationResponse UpdateHRPermissions(HistoricalReportingPermissions hrPermissions);

        /// <summary>
        /// Gets the collection of suffixes of all users' emails. Every member collection from a group that has
        /// the same suffix is included in both "key" and "value" of the dictionary
        /// </summary>
        /// <returns>A collection of suffixes that is used in the authentication attempt (e.g. gmail.com)</returns>
        Dictionary<string, string> GetSuffixesOfAllowedUsers();

        /// <summary>
        /// The organization's activation key as raw bytes.
        /// </summary>
        byte[] ActivationKey{ get; set; }
    }
}
