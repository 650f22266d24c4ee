/*
 * Holds region and resource-group filters for a cloud connection. It uses only data-contract
 * attributes, so each property name is its wire name, and renaming one changes the serialized
 * form.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.CloudConnection.Data
{
    [DataContract]
    public class CloudConnectionBreakdownRules
    {
        [DataMember]
        public List<string> SelectedRegions { get; set; }
        [DataMember]
        public bool SelectedAllRegions { get; set; }
        [DataMember]
        public string ResourceGroupWildCard { get; set; }
        [DataMember]
        public List<string> IncludedRG { get; set; }
        [DataMember]
        public List<string> ExcludedRG { get; set; }
    }
}
