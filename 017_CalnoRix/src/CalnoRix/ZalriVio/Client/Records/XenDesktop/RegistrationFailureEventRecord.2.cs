/*
 * A registration failure event record that takes its folder, security scope and only folder path
 * from its parent folder. Its identity combines the entity type with the object GUID.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop;

public class RegistrationFailureEventRecord: paRecord
{
    public RegistrationFailureEventRecord(RegistrationFailureEventRecordCreationParam creationParam) : base(creationParam)
    {
        ParentFolder = creationParam.ParentFolder;
    }
    
    /// <summary>
    /// The ID is derived from the type and GUID because this record keeps no ID property of its
    /// own.
    /// </summary>
    public override string Identity => $"{EntityType}-{ObjectGuid}";
    
    public override eEntityType EntityType => eEntityType.RegistrationFailureEventRecord;
    
    public paFolderRecord ParentFolder { get; }

    public override string sFolderPath
    {
        get => ParentFolder.Path;
        set => throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureEventRecord");
    }
    
    public override ISecurableRecord SecurableRecord => ParentFolder;

    public override IEnumerable<string> GetFolderPaths()
    {
        // Yields exactly one path, read when the sequence is enumerated, so a later change to the
        // parent path is picked up.
        yield return sFolderPath;
    }
}
