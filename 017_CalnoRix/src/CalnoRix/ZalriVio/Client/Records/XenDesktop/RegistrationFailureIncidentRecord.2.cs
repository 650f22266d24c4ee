/*
 * A registration failure incident record attached to a parent folder that supplies its path and
 * security scope. It may also carry the GUID of a VDA machine.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop;

public class RegistrationFailureIncidentRecord: paRecord
{
    public RegistrationFailureIncidentRecord(RegistrationFailureIncidentRecordCreationParam creationParam) : base(creationParam)
    {
        ParentFolder = creationParam.ParentFolder;
        // Stays null when the creation parameter does not name a VDA machine.
        VdaMachineGuid = creationParam.VdaMachineGuid;
    }
    
    public override string Identity => $"{EntityType}-{ObjectGuid}";
    
    public override eEntityType EntityType => eEntityType.RegistrationFailureIncidentRecord;
    
    public paFolderRecord ParentFolder { get; }
    
    public Guid? VdaMachineGuid { get; }

    public override string sFolderPath
    {
        get => ParentFolder.Path;
        // Folder placement is fixed by the parent; setting it directly always throws.
        set => throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureIncidentRecord");
    }
    
    public override ISecurableRecord SecurableRecord => ParentFolder;
}
