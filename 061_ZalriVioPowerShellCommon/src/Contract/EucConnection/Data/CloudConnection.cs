/*
 * Data contracts for EUC and cloud connections: short Id and Name records, full settings for two
 * connection kinds, and a folder-tree extension configuration. All are plain property bags except
 * FolderTreeExtensionConfig, whose constructor turns the exclusion list into a single string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.Data;

[DataContract]
public class CloudConnection
{
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string Name { get; set; }
}

[DataContract]
public class CitrixConnection
{
    [DataMember]
    public string Id { get; set; }
    
    [DataMember]
    public string BrokerAddress { get; set; }

    /// <summary>
    /// The port is text, not a number, so no range is enforced here.
    /// </summary>
    [DataMember]
    public string BrokerPort { get; set; }

    [DataMember]
    public string SiteName { get; set; }

    [DataMember]
    public string Credentials { get; set; }

    /// <summary>
    /// These lists may be null after deserialization when the sender omits them, since nothing here
    /// initializes them.
    /// </summary>
    [DataMember]
    public List<string> DataCollectorNames { get; set;}

    [DataMember]
    public List<string> FailoverList { get; set;}
}

[DataContract]
public class ObviNexConnection
{
    [DataMember]
    public string ConnectionId { get; set; }

    [DataMember]
    public string CustomerId { get; set; }

    [DataMember]
    public string Port { get; set; }

    [DataMember]
    public string SiteName { get; set; }

    [DataMember]
    public string Credentials { get; set; }

    [DataMember]
    public List<string> DataCollectorNames { get; set;}
    
    [DataMember]
    public ProxySettings ProxySettings { get; set; }
}

[DataContract]
public class FolderTreeExtensionConfig
{
    /// <summary>
    /// DataContractSerializer does not run this constructor when deserializing, so a received
    /// instance keeps the Exclusions string as sent. The parameter order puts siteId before
    /// deleteWhenNotAvailableMoreThan, unlike the property order.
    /// </summary>
    public FolderTreeExtensionConfig(
        string extensionObjectId, 
        string extensionName, 
        bool enabled, 
        TimeSpan jobInterval, 
        bool includeExistingComputers, 
        DateTime? lastSyncDateTime, 
        IReadOnlyCollection<string> exclusions, 
        string connectionType, 
        string connectionFolderType, 
        string siteId, 
        TimeSpan? deleteWhenNotAvailableMoreThan)
    {
        ExtensionObjectId = extensionObjectId;
        ExtensionName = extensionName;
        Enabled = enabled;
        JobInterval = jobInterval;
        IncludeExistingComputers = includeExistingComputers;       
        LastSyncDateTime = lastSyncDateTime;
        // Joins exclusions with semicolons: ["a", "b"] becomes "a;b", an empty collection becomes
        // an empty string, and a null collection throws ArgumentNullException.
        Exclusions = string.Join(";", exclusions);
        ConnectionType = connectionType;
        ConnectionFolderType = connectionFolderType;
        SiteId = siteId;
        DeleteWhenNotAvailableMoreThan = deleteWhenNotAvailableMoreThan;
    }

    [DataMember]
    public string ExtensionObjectId { get; set; }
    
    [DataMember]
    public string ExtensionName { get; set; }
    
    [DataMember]
    public bool Enabled { get; set; }

    [DataMember]
    public TimeSpan JobInterval { get; set; }
    
    [DataMember]
    public bool IncludeExistingComputers { get; set; }

    [DataMember]
    public DateTime? LastSyncDateTime { get; set; }

    [DataMember]
    public string Exclusions { get; set; }

    [DataMember]
    public string ConnectionType { get; set; }
    
    [DataMember]
    public string ConnectionFolderType { get; set; }
    
    [DataMember]
    public TimeSpan? DeleteWhenNotAvailableMoreThan { get; set; }

    [DataMember]
    public string SiteId { get; set; }
}

[DataContract]
public class EucConnection
{
    /// <summary>
    /// EucConnection has the same two members as CloudConnection but is a separate contract type.
    /// </summary>
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string Name { get; set; }
}
