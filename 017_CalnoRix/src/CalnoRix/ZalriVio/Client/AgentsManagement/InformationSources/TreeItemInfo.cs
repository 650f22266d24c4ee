/*
 * Holds a serializable description of one repository tree node and builds it from a repository
 * record. The implicit conversion copies identity, name, parent and entity type, takes the path
 * from the record's "Path" value or else the lowercased folder path, and asks GetContainerType for
 * a subtype read from the record's tree configuration. Children, ChildrenCount, HasPermissions and
 * ErrorCode are left for callers to fill, the last through SetEvaluationStatus.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract]
public class TreeItemInfo
{
    [DataMember]
    public string ObjectGuid { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public long Type { get; set; }

    [DataMember]
    public long ContainerType { get; set; }

    /// <summary>
    /// Child nodes keyed by string; neither this map nor ChildrenCount is set by the conversion, so
    /// they stay null and 0 until assigned.
    /// </summary>
    [DataMember]
    public Dictionary<string, TreeItemInfo> Children { get; set; }

    [DataMember]
    public int ChildrenCount { get; set; }

    [DataMember]
    public string ParentGuid { get; set; }

    [DataMember]
    public string Path { get; set; }

    [DataMember]
    public bool HasPermissions { get; set; }

    [DataMember]
    public string ErrorCode { get; set; }
        

    public static implicit operator TreeItemInfo(Client.Records.paRepositoryRecord repositoryRecord)
    {
        // A string stored under "Path" wins; a null or non-string value falls through to the
        // lowercased folder path, and if both are null Path stays null.
        var object_path = repositoryRecord["Path"] as string;
        var treeItemInfo = new TreeItemInfo { ObjectGuid = repositoryRecord.ObjectGuid, Name = repositoryRecord.sName, ParentGuid = repositoryRecord.Parent?.ObjectGuid, Type = Convert.ToInt64(repositoryRecord.EntityType), ContainerType = GetContainerType(repositoryRecord), Path = object_path ?? repositoryRecord.sFolderPath?.ToLower() };

        return treeItemInfo;
    }

    public void SetEvaluationStatus(string errorCode)
    {
        ErrorCode = errorCode;
    }


    /// <summary>
    /// Returns 0 for entity types not listed, and also when the tree configuration is not of the
    /// type a case expects, since the null-conditional yields null and Convert.ToInt64 turns null
    /// into 0.
    /// </summary>
    public static long GetContainerType(Client.Records.paRepositoryRecord repositoryRecord)
    {
        long containerType = 0;
        switch (repositoryRecord.EntityType)
        {
            case ZalriVio.eEntityType.cuFolder:
            case ZalriVio.eEntityType.cuFolderSimplySmart:
            case ZalriVio.eEntityType.cuFolderInstructionBased:
            {
                var hyperFolderTreeItem = repositoryRecord.TreeItemConfiguration as cuHyperFolderTreeItem;
                containerType = Convert.ToInt64(hyperFolderTreeItem?.FolderType);
                break;
            }
            case ZalriVio.eEntityType.cuHypervisorConnection:
            {
                var hyperConnTreeItem = repositoryRecord.TreeItemConfiguration as cuHypervisorConnectionItem;
                // For hypervisor connections the value is the hypervisor type rather than a folder
                // type.
                containerType = Convert.ToInt64(hyperConnTreeItem?.eHypervisorType);
                break;
            }
            case ZalriVio.eEntityType.cuXD_LandscapeItem:
            case ZalriVio.eEntityType.cuXD_SiteItem:
            case ZalriVio.eEntityType.cuXD_XDFolderItem:
            {
                var hyperFolderTreeItem = repositoryRecord.TreeItemConfiguration as cuXDFolderTreeItem;
                containerType = Convert.ToInt64(hyperFolderTreeItem?.FolderType);
                break;
            }
            case ZalriVio.eEntityType.cuAWS_AccountItem:
            case ZalriVio.eEntityType.cuAWS_RegionItem:    
            {
                var folderTreeItem = repositoryRecord.TreeItemConfiguration as Folders.cuAwsFolderTreeItem;
                containerType = Convert.ToInt64(folderTreeItem?.FolderType);
                break;
            }
            case ZalriVio.eEntityType.cuLinuxDC_OrganizationItem:
            case ZalriVio.eEntityType.cuLinuxDC_ProjectItem:
            {
                var linuxDCFolderItem = repositoryRecord.TreeItemConfiguration as Client.Folders.cuLinuxDCFolderTreeItem;
                containerType = Convert.ToInt64(linuxDCFolderItem?.FolderType);
                break;
            }
        }
        return containerType;
    }
}
