/*
 * Serializable per-user record holding identity, contact and alert settings. Two computed
 * properties have no DataMember attribute, so they are not serialized and are recomputed from the
 * other fields.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts.ServiceUser {

    [DataContract]
    public class UserMonitorInfo {

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public bool MobileAlertsEnable { get; set; }

        /// <summary>
        /// Gives true only when the user is activated and email notification is not disabled; for
        /// example, activated true with disabled false gives true, and any other combination gives
        /// false.
        /// </summary>
        public bool EmailAlertsEnable => IsActivated && !IsEmailNotificationDisabled;

        [DataMember]
        public bool IsActivated { get; set; }

        [DataMember]
        public bool IsEmailNotificationDisabled { get; set; }

        [DataMember]
        public string Mail { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        /// <summary>
        /// Joins the two names with one space, and a null name formats as empty; for example, null
        /// and "X" give " X".
        /// </summary>
        public string FullName => string.Format("{0} {1}", FirstName, LastName);
    }
}
