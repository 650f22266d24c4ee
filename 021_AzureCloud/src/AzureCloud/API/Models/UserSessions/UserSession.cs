/*
 * Holds one user session as plain settable properties, with a nested Properties class for the
 * user's identity, application type, creation time and session state.
 */
using System;

namespace AzureCloud.API.Models.UserSessions
{
    public class UserSession : AzureBaseDataItem
    {
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Id { get; set; }
        public string name { get; set; }
        public string Type { get; set; }
        public Properties properties { get; set; }

        public class Properties
        {
            public string userEmail { get; set; }
            public string activeDirectoryUserName { get; set; }
            public string applicationType { get; set; }
            /// <summary>
            /// The creation time is kept as a raw string and is not parsed into a date here.
            /// </summary>
            public string createTime { get; set; }
            public UserSessionState sessionState { get; set; }
            public string userPrincipalName { get; set; }
            public string objectId { get; set; }
        }
    }
}
