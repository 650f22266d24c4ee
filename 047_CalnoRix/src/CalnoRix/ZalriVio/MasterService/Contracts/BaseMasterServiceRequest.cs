/*
 * Request data contract that carries the caller's MasterIdentifier and a DBFriendlyName string to
 * the master service.
 */
using System.Runtime.Serialization;
using UserManagement.Exceptions;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
       public class BaseMasterServiceRequest
    {
        public BaseMasterServiceRequest()
        {
            // Gives constructed requests a blank identifier; DataContractSerializer skips
            // constructors, so deserialized requests rely on the message instead.
            Identifier = new MasterIdentifier();
        }
    
        [DataMember]
        public MasterIdentifier Identifier
        {
            get;
            set;
        }

        [DataMember]
        public string DBFriendlyName
        {
            get;
            set;
        }

    }
}
