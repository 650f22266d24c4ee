/*
 * Represents one run of an application inside a session, keyed by a numeric Id. Most read-only
 * properties reach through Session to its machine and user. They return null, an empty string or
 * -1 when Session is not loaded. The snapshot members keep an instance only while it has no
 * EndDate and its session is either absent or not in connection state 3.
 */
using System;
using System.Linq;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class ApplicationInstance : IEquatable<ApplicationInstance>, WelteRel.API.ISnapshotEntity<long>
    {
        public ApplicationInstance() { }

        /// <summary>
        /// Sets the required columns only. ApplicationId, EndDate and both navigation references
        /// start out null.
        /// </summary>
        public static ApplicationInstance CreateApplicationInstance(long ID, Guid sessionKey, System.DateTimeOffset startDate, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            ApplicationInstance applicationInstance = new ApplicationInstance();
            applicationInstance.Id = ID;
            applicationInstance.SessionKey = sessionKey;
            applicationInstance.StartDate = startDate;
            applicationInstance.CreatedDate = createdDate;
            applicationInstance.ModifiedDate = modifiedDate;
            return applicationInstance;
        }

        public long Id { get; set; }

        public Guid? ApplicationId { get; set; }

        public Guid SessionKey { get; set; }

        public System.DateTimeOffset StartDate { get; set; }

        public System.DateTimeOffset? EndDate { get; set; }

        public System.DateTimeOffset CreatedDate { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public Application Application { get; set; }

        public Session Session { get; set; }

        public Machine Machine
        {
            get => Session?.Machine;
        }

        public User User
        {
            get => Session?.User;
        }

        /// <summary>
        /// Empty both when Session is null and when its MachineId has no value, because ToString on
        /// an empty Nullable&lt;Guid&gt; yields an empty string.
        /// </summary>
        public string MachineId
        {
            get => Session?.MachineId.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Follows the same pattern as MachineId, here for the nullable long UserId.
        /// </summary>
        public string UserId
        {
            get => Session?.UserId.ToString() ?? string.Empty;
        }

        public string UserIdentifier
        {
            get => Session?.User?.Sid ?? string.Empty;
        }

        public string DeliveryGroupId
        {
            get { return Machine?.DesktopGroupId.ToString() ?? string.Empty; }
        }

        public bool IsApplicationSession => Session != null && Session.IsApplicationSession;

        public bool IsDesktopSession => Session != null && Session.IsDesktopSession;

        /// <summary>
        /// Returns -1 when no Session is loaded, instead of throwing.
        /// </summary>
        public int ConnectionState => Session != null ? Session.ConnectionState : -1;

        /// <summary>
        /// Compares the stored columns only. The Application and Session references are not
        /// compared.
        /// </summary>
        public bool Equals(ApplicationInstance instance)
        {
            return Id == instance.Id &&
                   ApplicationId == instance.ApplicationId &&
                   SessionKey == instance.SessionKey &&
                   StartDate == instance.StartDate &&
                   EndDate == instance.EndDate &&
                   CreatedDate == instance.CreatedDate &&
                   ModifiedDate == instance.ModifiedDate;
        }

        public bool SatisfySnapshotCriteria
        {
            get
            {
                // An instance with no Session loaded passes as long as EndDate is empty.
                return (!EndDate.HasValue) && ((Session == null) || (Session.ConnectionState != 3));
            }
        }

        /// <summary>
        /// The later of CreatedDate and ModifiedDate, never null.
        /// </summary>
        public System.DateTimeOffset? LastUpdateDate
        {
            get
            {
                return new[]
                {
                    CreatedDate,
                    ModifiedDate,
                }.Max();
            }
        }

        public long GetKey()
        {
            return Id;
        }
    }
}
