/*
 * WCF data contract that carries one name string, the one reported as duplicated.
 */
using CalnoRix.ZalriVio.Common.TriggerInstructions;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class FriendlyNameDuplication
    {
        [DataMember]
        public string DuplicatedName { get; set; }
    }
}
