/*
 * Data contract that identifies a client by organization, caller and monitor flag, and compares
 * itself field by field against separate values.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts.cuAttributes;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public class ClientIdentifier
    {
        [DataMember]
        public Guid OrganizationId { get; set; }
        [DataMember]
        public string OrganizationName { get; set; }
        [DataMember]
        public Guid CallerId { get; set; }
        [DataMember]
        public bool IsMonitor { get; set; }
        [DataMember]
        [ClientDescription]
        public string NotifierDescription { get; set; }

        /// <summary>
        /// Returns true only when all four values match. Guids are compared with CompareTo and
        /// IsMonitor by equality. OrganizationName uses string.CompareTo, which is
        /// culture-sensitive and case-sensitive, and it must be non-null because the call is made
        /// on it. NotifierDescription is not compared.
        /// </summary>
        public bool IsIdentifierEquals(Guid organizationId, string organizationName, Guid callerId, bool isMonitor)
        {
            if (OrganizationId.CompareTo(organizationId) == 0)
            {
                if (OrganizationName.CompareTo(organizationName) == 0)
                {
                    if (CallerId.CompareTo(callerId) == 0)
                    {
                        if (IsMonitor == isMonitor)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
