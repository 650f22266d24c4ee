using System;
using System.Runtime.Serialization;

namespace License.WS.Shared.DataContracts
{
    /// <summary>
    /// One purchase of a licence: the buyer, the billing address and the amounts paid.
    /// </summary>
    [DataContract]
    public class PurchaseInformation
    {
        [DataMember]
        public string TransactionID { get; set; }
        [DataMember]
        public DateTime PurchaseDate { get; set; }
        [DataMember]
        public int Quantity { get; set; }
        [DataMember]
        public int MaxSessions { get; set; }
        [DataMember]
        public string SubscriptionFee { get; set; }
        [DataMember]
        public string TotalAmount { get; set; }
        [DataMember]
        public string CardHolderName { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string CompanyName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Phone { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string State { get; set; }
        [DataMember]
        public string Zip { get; set; }
        [DataMember]
        public string Country { get; set; }
    }
}
