/*
 * Sets the Azure collecting-rules mode as a raw int under tag 1, and no enum constrains its value.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.OrganizationSettings
{
    [DataContract][ProtoContract]
    public class SetAzureCollectingRulesModeRequest
    {
        [DataMember][ProtoMember(1)]
        public int AzureCollectingRulesMode { get; set; }
    }
}
