using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// this class object is sent as part of the WCF contract to provide user the info about the user's friendss
    /// </summary>
    [DataContract]
    public class FriendInfoCollectionResponse : BaseResponse
    {
        /// <summary>
        /// friends
        /// </summary>
        [DataMember]
        public FriendInfoCollection oFriendInfoCollection { get; set; }
    }//class
}
