using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;


namespace FolderTreeSync
{
  /// <summary>
  /// Represents a registration failure event shared by all brokers.
  /// </summary>
  internal class GlobalRegistrationFailureEventRecord : paRecord
  {
    /// <summary>
    /// Both the folder path and the access rights come from this folder, so it must be non-null.
    /// </summary>
    private readonly paFolderRecord parentFolder;

    /// <summary>
    /// Represents data of global registration failure event.
    /// </summary>
    /// <param name="creationParam">Container for data of global registration failure event.</param>
    public GlobalRegistrationFailureEventRecord(GlobalRegistrationFailureEventRecordCreationParam creationParam) :
      base(creationParam)
    {
      this.parentFolder = creationParam.ParentFolder;
    }

    /// <summary>
    /// Unique identifier of each `paRecord` object.
    /// </summary>
    public override string Identity => $"{EntityType.ToString()}-{this.ObjectGuid}";

    /// <summary>
    /// For ZalriVio UI entity type.
    /// </summary>
    public override eEntityType EntityType => eEntityType.GlobalRegistrationFailureEvents;

    /// <summary>
    /// A parent folder for faster access.
    /// </summary>
    public paFolderRecord ParentFolder => this.parentFolder;

    /// <summary>
    /// Implementation of `paRecord` abstractoin.
    /// </summary>
    public override string sFolderPath
    {
      // Throws if the parent folder is null. The path follows the folder, so renaming the folder
      // moves the record.
      get { return this.ParentFolder.Path; }
      // Always throws, so the path can change only through the parent folder.
      set { throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureIncidentRecord"); }
    }

    /// <summary>
    /// For serving SecurityPolicy.
    /// </summary>
    public override ISecurableRecord SecurableRecord => this.ParentFolder;
  }
}
