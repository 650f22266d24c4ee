/*
 * Serializable identity of a caller, made up of organization id and name, caller id, monitor flag
 * and id, and a VMware-customer flag. IsIdentifierEquals matches an identifier against four of
 * these values.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts.cuAttributes;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
    public class MasterIdentifier
    {
       [DataMember]
        public Guid OrganizationId
        {
            get;
            set;
        }

       [DataMember]
       public string OrganizationName
       {
           get;
           set;
       }

        [DataMember]
        public Guid CallerId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsMonitor
        {
            get;
            set;
        }

        [DataMember]
        public Guid MonitorId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsVMwareCustomer
        {
            get;
            set;
        }


        [ClientDescription]
        [DataMember]
        public string NotifierDescription
        {
            get;
            set;
        }

        #region Public Methods
        /// <summary>
        /// Checks the organization id, then the name, then the caller id, then the monitor flag,
        /// and returns false at the first mismatch. MonitorId, IsVMwareCustomer and
        /// NotifierDescription are never compared.
        /// </summary>
        public bool IsIdentifierEquals(Guid organizationId,string organizationName, Guid callerId, bool isMonitor)
        {
            if (OrganizationId.CompareTo(organizationId) == 0)
            {
                // CompareTo is called on OrganizationName, so it must not be null here; a null
                // argument only yields false. The comparison uses the current culture.
                if (OrganizationName.CompareTo(organizationName) == 0)
                {
                    if (CallerId.CompareTo(callerId) == 0)
                    {
                        return IsMonitor == isMonitor;
                    }
                }
            }
            return false;
        }
        #endregion
    }

}
