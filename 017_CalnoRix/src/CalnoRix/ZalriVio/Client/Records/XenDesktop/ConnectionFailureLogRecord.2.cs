/*
 * A folder-bound record for one connection failure log entry. Its parent folder supplies both the
 * displayed path and the security record, and its folder paths are kept in a list and also copied
 * into the "FolderPaths" property. It exposes the log's session key.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop;

public class ConnectionFailureLogRecord: paRecord
{
    public ConnectionFailureLogRecord(ConnectionFailureLogRecordCreationParam creationParam) : base(creationParam)
    {
        ParentFolder = creationParam.ParentFolder;
        FolderPaths = creationParam.FolderPaths;
        // Writes the same paths as one string separated by ", ", so a later change to the list is
        // not reflected here.
        Properties["FolderPaths"].UpdateValue(string.Join(", ", FolderPaths));
    }
    
    public override string Identity => $"Connection Failure Log: {Properties["ID"].Value}";
    
    public override eEntityType EntityType => eEntityType.ConnectionFailureLogRecord;
    
    /// <summary>
    /// Calls ToString on the stored value, so a null "SessionKey" value throws here.
    /// </summary>
    public string SessionKey => Properties["SessionKey"].Value.ToString()!;
    
    public paFolderRecord ParentFolder { get; }

    public override string sFolderPath
    {
        get => ParentFolder.Path;
        // The path belongs to the parent folder; assigning it always throws.
        set => throw new InvalidOperationException("Folder path cannot be set directly for ConnectionFailureLogRecord");
    }
    
    public override ISecurableRecord SecurableRecord => ParentFolder;

    private List<string> FolderPaths { get; }

    public override IEnumerable<string> GetFolderPaths()
    {
        return FolderPaths;
    }
}
