/*
 * Describes one admin account for data-contract serialization; only members marked DataMember are
 * read or written, under the given wire names.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    [DataContract]
    public class AdminUserInfo
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }
        
        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }
        
        [DataMember(Name = "noOfDaysRemainingForPwdExpiry")]
        public int NoOfDaysRemainingForPwdExpiry { get; set; }
    }
}
