/*
 * Response contract that adds one TorraBexMessageCollection to PrivateBaseResponse's members.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetWelteTiaResponse : PrivateBaseResponse
    {
        private TorraBexMessageCollection _TorraBexMessageCollection;

        /// <summary>
        /// Starts with an empty collection for code that builds the response. Deserialization does
        /// not call this constructor.
        /// </summary>
        public PrivateGetWelteTiaResponse() : base()
        {
            TorraBexMessageCollection = new TorraBexMessageCollection();
        }

        [DataMember]
        public TorraBexMessageCollection TorraBexMessageCollection
        {
            get { return _TorraBexMessageCollection; }
            set { _TorraBexMessageCollection = value; }
        }
    }
}
