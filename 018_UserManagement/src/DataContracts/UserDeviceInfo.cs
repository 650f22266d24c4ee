/*
 * Serializable device record that stores its status as an int and exposes it both as an enum and
 * as display text. Clone copies the four serialized fields, and the computed properties follow
 * from the copied int.
 */
using System;
using System.Runtime.Serialization;
using Notifications.Lib;

namespace UserManagement.DataContracts {

    [DataContract]
    public class UserDeviceInfo {
        [DataMember]
        public string FriendlyName { get; set; }

        [DataMember]
        public int DeviceStatus { get; set; }

        [DataMember]
        public string ActivationCode { get; set; }

        [DataMember]
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Casts the stored int without a range check, so an undefined value gives an unnamed enum
        /// value.
        /// </summary>
        public eDeviceStatus eStatus => (eDeviceStatus)DeviceStatus;

        /// <summary>
        /// Maps None to pending activation text, Activated and Disabled to their own names, and any
        /// other value to null.
        /// </summary>
        public string sStatus {
            get {
                switch(eStatus) {
                    case eDeviceStatus.None:
                        return "Pending Activation";
                    case eDeviceStatus.Activated:
                        return "Activated";
                    case eDeviceStatus.Disabled:
                        return "Disabled";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Produces a new instance with the same four field values, so changing the clone's status
        /// leaves the source unchanged.
        /// </summary>
        public UserDeviceInfo Clone() {
            UserDeviceInfo clone = new UserDeviceInfo();
            clone.DeviceId = DeviceId;
            clone.FriendlyName = FriendlyName;
            clone.DeviceStatus = DeviceStatus;
            clone.ActivationCode = ActivationCode;
            return clone;
        }
    }
}
