/*
 * Carries a log-in result back to the client as a data contract: the account, a service address,
 * the activation state with its remaining time, an email-notification flag and the user's devices.
 * Only the properties marked DataMember are serialized; the private fields are plain backing
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class LogInResponse : BaseResponse
    {
        private UserAccount mUserAccount;
        private string mWCF_URL;
        private bool mAccountActivated;
        private TimeSpan mTimeLeftForActivation;
        private bool mIsUserDisableEmailNotifications;
        private List<UserDeviceInfo> mUserDevices;

        [DataMember]
        public UserAccount UserAccount
        {
            get
            {
                return mUserAccount;
            }
            set
            {
                mUserAccount = value;
            }
        }

        /// <summary>
        /// With no explicit Name, the serializer uses the property name, so this goes on the wire
        /// as CU_WCF_URL; renaming the property changes the contract clients see.
        /// </summary>
        [DataMember]
        public string CU_WCF_URL
        {
            get
            {
                return mWCF_URL;
            }
            set
            {
                mWCF_URL = value;
            }
        }

        [DataMember]
        public bool AccountActivated
        {
            get
            {
                return mAccountActivated;
            }
            set
            {
                mAccountActivated = value;
            }
        }
        /// <summary>
        /// DataContractSerializer writes a TimeSpan as an xs:duration value.
        /// </summary>
        [DataMember]
        public TimeSpan TimeLeftForActivation
        {
            get
            {
                return mTimeLeftForActivation;
            }
            set
            {
                mTimeLeftForActivation = value;
            }
        }

        [DataMember]
        public bool IsUserDisableEmailNotifications
        {
            get
            {
                return mIsUserDisableEmailNotifications;
            }
            set
            {
                mIsUserDisableEmailNotifications = value;
            }
        }

        /// <summary>
        /// No list is created by default, so this stays null unless a caller assigns one.
        /// </summary>
        [DataMember]
        public List<UserDeviceInfo> UserDevices
        {
            get { return mUserDevices; }
            set { mUserDevices = value; }
        }
    }
}
