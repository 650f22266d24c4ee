/*
 * Response contract returning a TorraBexMessageCollection, which the constructor creates empty so
 * that server code can add messages to it directly.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class TorraBexMessagesResponse : BaseResponse
    {
        #region CTOR
        public TorraBexMessagesResponse()
            : base()
        {
            TorraBexMessageCollection = new TorraBexMessageCollection();
        }
        #endregion

        #region DataMembers
        [DataMember]
        public TorraBexMessageCollection TorraBexMessageCollection { get; set; }
        #endregion
    }
}
