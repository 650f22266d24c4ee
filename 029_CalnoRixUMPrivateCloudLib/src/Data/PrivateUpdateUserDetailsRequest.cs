/*
 * Request body for UMPrivateCloudClient.UpdateUserDetails: the Guid picks the user, and the other
 * data members carry name, mobile number, email and an email alert policy code.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts.cuAttributes;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateUpdateUserDetailsRequest
    {
        /// <summary>
        /// Guid.Empty unless set; the constructor assigns no defaults.
        /// </summary>
        private Guid userId;
        /// <summary>
        /// Strings start null and are sent as given, with no length or format checks in this type.
        /// </summary>
        private string firstName;
        private string lastName;
        private string mobileNumber;
        /// <summary>
        /// Plain integer with no range check here; a new request sends 0 unless set.
        /// </summary>
        private int emailAlertsPolicy;
        private string email;

        public PrivateUpdateUserDetailsRequest()
        {
        }

        [DataMember]
        public Guid UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        [DataMember]
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }

        [DataMember]
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }

        [DataMember]
        public string MobileNumber
        {
            get { return mobileNumber; }
            set { mobileNumber = value; }
        }

        [DataMember]
        public int EmailAlertsPolicy
        {
            get { return emailAlertsPolicy; }
            set { emailAlertsPolicy = value; }
        }

        [DataMember]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
    }
}
