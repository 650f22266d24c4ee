/*
 * Response adding to BaseResponse an AllowUserPromotion flag and a separate Succeed flag.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace UserManagement.Promotions
{
    [DataContract]
    public class AllowUserPromotionResponse : BaseResponse
    {
        [DataMember]
        public bool AllowUserPromotion { get; set; }

        [DataMember]
        public bool Succeed { get; set; }
    }
}
