using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for Users in the schema.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Create a new User object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static User CreateUser(long ID, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Only Id and the two dates are required; Sid, Upn, UserName, FullName and Domain may
            // be null.
            User user = new User();
            user.Id = ID;
            user.CreatedDate = createdDate;
            user.ModifiedDate = modifiedDate;
            return user;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property Sid in the schema.
        /// </summary>
        public string Sid { get; set; }
        /// <summary>
        /// There are no comments for Property Upn in the schema.
        /// </summary>
        public string Upn { get; set; }
        /// <summary>
        /// There are no comments for Property UserName in the schema.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// There are no comments for Property FullName in the schema.
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// There are no comments for Property Domain in the schema.
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Sessions is null when not loaded.
        /// </summary>
        public List<Session> Sessions { get; set; }
    }
}
