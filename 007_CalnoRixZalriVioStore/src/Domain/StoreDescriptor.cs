/*
 * Data contract that carries a store's identifier, two sequence numbers (one for repository data
 * and one for popularity data) and an application version. Each property only reads and writes its
 * backing field, with no validation.
 */
using System.Web;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;



namespace CalnoRix.ZalriVio.Store.Domain
{
    [DataContract]
    public class StoreDescriptor
    {
        private string _StoreId;

        /// <summary>
        /// The identifier is a plain string rather than a Guid, and it is marked with the
        /// GuidString attribute.
        /// </summary>
        [DataMember]
        [GuidString]
        public string StoreId
        {
            get { return _StoreId; }
            set { _StoreId = value; }
        }

        /// <summary>
        /// These long fields stay zero until they are set.
        /// </summary>
        private long _RepositorySQN;
        [DataMember]
        public long RepositorySQN
        {
            get { return _RepositorySQN; }
            set { _RepositorySQN = value; }
        }

        private long _PopularitySQN;
        [DataMember]
        public long PopularitySQN
        {
            get { return _PopularitySQN; }
            set { _PopularitySQN = value; }
        }

        private string _AppVersion;
        [DataMember]
        public string AppVersion
        {
            get { return _AppVersion; }
            set { _AppVersion = value; }
        }
    }



}
