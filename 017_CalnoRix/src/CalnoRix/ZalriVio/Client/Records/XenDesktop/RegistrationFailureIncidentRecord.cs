using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System;


namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
  /// <summary>
  /// Represents VDA registration failure for an incident.
  /// </summary>
  public class RegistrationFailureIncidentRecord : paRecord
  {
    /// <summary>
    /// For ZalriVio UI entity type. Can be changed if neccessery.
    /// </summary>
    public override eEntityType EntityType => eEntityType.RegistrationFailureIncident;

    /// <summary>
    /// Unique identifier of each `paRecord` object.
    /// </summary>
    public override string Identity => $"{EntityType.ToString()}-{this.ObjectGuid}";

    /// <summary>
    /// For serving SecurityPolicy.
    /// </summary>
    public override ISecurableRecord SecurableRecord => this.ParentFolder;

    private readonly paFolderRecord parentFolder;
    /// <summary>
    /// Null when the creation parameters carry no VDA machine.
    /// </summary>
    private readonly Guid? vdaMachineDesktopGuid;

    /// <summary>
    /// Represents data of VDA registration failure incident.
    /// </summary>
    /// <param name="creationParam">Container for data of VDA registration failure incident.</param>
    public RegistrationFailureIncidentRecord(RegistrationFailureIncidentRecordCreationParam creationParam) :
      base(creationParam)
    {
      // The parent folder must be non-null. The path getter and the security policy both
      // dereference it.
      this.parentFolder = creationParam.ParentFolder;
      this.vdaMachineDesktopGuid = creationParam.VdaMachineGuid;
    }

    /// <summary>
    /// A parent folder for faster access.
    /// </summary>
    public paFolderRecord ParentFolder => this.parentFolder;

    /// <summary>
    /// A VDA machine guid for faster access.
    /// </summary>
    public Guid? VdaMachineGuid => this.vdaMachineDesktopGuid;

    /// <summary>
    /// Implementation of `paRecord` abstractoin.
    /// </summary>
    public override string sFolderPath
    {
      // Throws if the parent folder is null. The path always tracks the folder.
      get { return this.ParentFolder.Path; }
      // Always throws, so the path is fixed by the parent folder.
      set { throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureIncidentRecord"); }
    }
  }
}
