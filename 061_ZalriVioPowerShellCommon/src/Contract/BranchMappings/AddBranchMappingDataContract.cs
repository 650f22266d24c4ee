/*
 * Payload for adding branch mappings: a default value plus pairs of branch name and IP addresses,
 * both carried as plain strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.BranchMappings;

[DataContract]
public class AddBranchMappingDataContract
{
    [DataMember]
    public string DefaultValue { get; set; }
    [DataMember]
    public IReadOnlyCollection<AddBranchMappingItemDataContract> Items { get; set;}
}

[DataContract]
public class AddBranchMappingItemDataContract
{
    [DataMember]
    public string BranchName { get; set; }
    [DataMember]
    public string IpAddresses { get; set; }
}
