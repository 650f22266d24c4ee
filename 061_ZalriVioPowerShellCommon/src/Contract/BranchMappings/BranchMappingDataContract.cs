/*
 * Contracts for reading, reordering, querying and updating branch mappings, where items are
 * addressed by an integer index.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.BranchMappings;

[DataContract]
public class BranchMappingDataContract
{
    [DataMember]
    public string DefaultValue { get; set; }
    [DataMember]
    public IReadOnlyCollection<BranchMappingItemDataContract> BranchNameItems { get; set; }
    [DataMember]
    public long SettingsVersion { get; set;}
}

[DataContract]
public class BranchMappingItemDataContract
{
    /// <summary>
    /// Non-nullable, so every returned item has an index; an unset one reads as 0.
    /// </summary>
    [DataMember]
    public int Index { get; set; }
    [DataMember]
    public string BranchName { get; set; }
    [DataMember]
    public string IpAddresses { get; set; }
}

[DataContract]
public class ChangeBranchMappingItemIndexDataContract
{
    [DataMember]
    public int Index { get; set; }

    [DataMember]
    public int NewIndex { get; set; }
}

[DataContract]
public class GetBranchMappingDataContract
{
    /// <summary>
    /// Nullable, unlike BranchMappingItemDataContract.Index, so this message can be sent without an
    /// index.
    /// </summary>
    [DataMember]
    public int? Index { get; set; }

    [DataMember]
    public string BranchName { get; set; }

    [DataMember]
    public string IpAddresses { get; set; }
}


[DataContract]
public class UpdateBranchMappingDataContract
{
    /// <summary>
    /// Combines the default value with item fields in one message, and its index may likewise be
    /// absent.
    /// </summary>
    [DataMember]
    public int? Index { get; set; }

    [DataMember]
    public string DefaultValue { get; set; }

    [DataMember]
    public string BranchName { get; set; }

    [DataMember]
    public string IpAddresses { get; set; }
}
