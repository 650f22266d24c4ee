/*
 * Models a registration-failure incident as a record that takes its folder path and its security
 * from the parent folder it was created with.
 */
using System;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace ZALRIVIO.UTILITIES;

internal class RegistrationFailureIncidentRecord : paRecord
{
    private readonly paFolderRecord _parentFolder;

    public RegistrationFailureIncidentRecord(GlobalRegistrationFailureEventRecordCreationParam param) : base(param)
    {
        // Path and security below read this folder, so reading sFolderPath with a null folder
        // throws.
        _parentFolder = param.ParentFolder;

    }

    /// <summary>
    /// Joins entity type and object GUID, giving "RegistrationFailureIncident-" followed by the
    /// GUID.
    /// </summary>
    public override string Identity => $"{EntityType}-{ObjectGuid}";

    public override eEntityType EntityType => eEntityType.RegistrationFailureIncident;

    public paFolderRecord ParentFolder => _parentFolder;

    public override string sFolderPath
    {
        get => ParentFolder.Path;

        // Setting always throws, so the path can only change through the parent folder.
        set => throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureIncidentRecord");
    }

    /// <summary>
    /// Security checks for this record use the parent folder.
    /// </summary>
    public override ISecurableRecord SecurableRecord => ParentFolder;
}
