/*
 * Response adding to BaseResponse one boolean that reports whether the promotion acceptance
 * succeeded.
 */
using System.Runtime.Serialization;

namespace UserManagement.Promotions
{
    [DataContract]
    public class UserAcceptedPromotionResponse : DataContracts.BaseResponse
    {
        [DataMember]
        public bool Succeed
        {
            get;
            set;
        }
    }
}
