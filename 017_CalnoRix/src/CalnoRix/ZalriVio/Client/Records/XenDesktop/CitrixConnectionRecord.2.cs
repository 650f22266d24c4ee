/*
 * A folder-bound record for a Citrix connection, built from a creation parameter that supplies its
 * parent folder and folder paths. The parent folder sets both its displayed folder path and the
 * record used for security checks. The folder paths are kept as a list for GetFolderPaths and are
 * also written, joined, into the "FolderPaths" property.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop;

public class CitrixConnectionRecord: paRecord
{
    public CitrixConnectionRecord(CitrixConnectionRecordCreationParam creationParam) : base(creationParam)
    {
        // The parent folder must be set here because sFolderPath and SecurableRecord both read it,
        // and there is no other way to assign it.
        ParentFolder = creationParam.ParentFolder;
        FolderPaths = creationParam.FolderPaths;
        // Joins with ", ", so ["A", "B"] is stored as "A, B" and an empty list is stored as an
        // empty string.
        Properties["FolderPaths"].UpdateValue(string.Join(", ", FolderPaths));
    }
    
    public override string Identity => $"Citrix Connection: {Properties["ID"].Value}";
    
    public override eEntityType EntityType => eEntityType.CitrixConnectionRecord;

    public paFolderRecord ParentFolder { get; }
    
    public override string sFolderPath
    {
        get => ParentFolder.Path;
        // The path always comes from the parent folder, so any attempt to assign it throws.
        set => throw new InvalidOperationException("Folder path cannot be set directly for CitrixConnectionRecord");
    }
    
    public override ISecurableRecord SecurableRecord => ParentFolder;

    private List<string> FolderPaths { get; }

    public override IEnumerable<string> GetFolderPaths()
    {
        return FolderPaths;
    }
}
