using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;


namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
  /// <summary>
  /// Represnts registration failure event log on XD broker.
  /// </summary>
  public class RegistrationFailureEventRecord : paRecord
  {
    /// <summary>
    /// For ZalriVio UI entity type. Can be changed if neccessery.
    /// </summary>
    public override eEntityType EntityType => eEntityType.RegistrationFailureEvents;

    /// <summary>
    /// Unique identifier of each `paRecord` object.
    /// </summary>
    public override string Identity => $"{EntityType.ToString()}-{this.ObjectGuid}";

    /// <summary>
    /// For serving SecurityPolicy.
    /// </summary>
    public override ISecurableRecord SecurableRecord => this.ParentFolder;

    /// <summary>
    /// Required to be non-null: the path, the rights and the folder paths all read it.
    /// </summary>
    private readonly paFolderRecord parentFolder;

    /// <summary>
    /// Represents data of registration failure event.
    /// </summary>
    /// <param name="creationParam">Container for data of registration failure event.</param>
    public RegistrationFailureEventRecord(RegistrationFailureEventRecordCreationParam creationParam) :
      base(creationParam)
    {
      this.parentFolder = creationParam.ParentFolder;
    }

    /// <summary>
    /// A parent folder for faster access.
    /// </summary>
    public paFolderRecord ParentFolder => this.parentFolder;

    /// <summary>
    /// Implementation of `paRecord` abstractoin.
    /// </summary>
    public override string sFolderPath
    {
      // The path is always the parent folder's current path.
      get { return this.ParentFolder.Path; }
      // Always throws, so any assignment made through the base class fails.
      set { throw new InvalidOperationException("Folder path cannot be set directly for RegistrationFailureEventRecord"); }

    }

    /// <summary>
    /// Provides list of paths that are used to merge data from different XDs.
    /// </summary>
    /// <returns>List of folder paths.</returns>
    public override IEnumerable<string> GetFolderPaths()
    {
      // Exactly one path, the parent's, so merging from different brokers groups events by folder.
      yield return this.sFolderPath;
    }
  }
}
