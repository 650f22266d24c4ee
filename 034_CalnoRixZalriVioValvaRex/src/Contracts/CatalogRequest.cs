/*
 * Defines the request sent to each catalog call: an optional timestamp, an organization id and a
 * connection string, all data members.
 */
namespace CalnoRix.ZalriVio.ValvaRex.Contracts
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class CatalogRequest
    {
        public CatalogRequest()
        {
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<long> Timestamp { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public string OrganizationId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ConnString { get; set; }
    }
}
