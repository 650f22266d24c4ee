using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.TreeItems.XenDesktop;
using CalnoRix.ZalriVio.Config;
using CalnoRix.ZalriVio.Properties;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
  /// <summary>
  /// Represents data of connection failure log.
  /// </summary>
  public class ConnectionFailureLogRecord : paRecord
  {
    /// <summary>
    /// For ZalriVio UI entity type. Can be changed if neccessery.
    /// </summary>
    public override eEntityType EntityType => eEntityType.CitrixConnectionFailureLog;

    /// <summary>
    /// Unique identifier of each `paRecord` object.
    /// </summary>
    public override string Identity => "Connection Failure Log: " + Convert.ToString(this.Properties["ID"].Value);

    /// <summary>
    /// A session key for faster access.
    /// </summary>
    public string SessionKey => this.Properties["SessionKey"].Value.ToString();

    /// <summary>
    /// For serving SecurityPolicy.
    /// </summary>
    public override ISecurableRecord SecurableRecord => this.ParentFolder;        

    private readonly paFolderRecord parentFolder;
    private readonly List<string> folderPaths;

    /// <summary>
    /// Represents data of connection failure log.
    /// </summary>
    /// <param name="creationParam">Container for data of connection failure log.</param>
    public ConnectionFailureLogRecord(ConnectionFailureLogRecordCreationParam creationParam) :
      base(creationParam)
    {
      // folderPaths must be assigned before the join below reads it through FolderPaths.
      this.parentFolder = creationParam.ParentFolder;
      this.folderPaths = creationParam.FolderPaths;
      // Example: ["\A", "\B"] is stored as "\A, \B", and an empty list stores an empty string. A
      // null list makes string.Join throw. The "FolderPaths" property must already exist.
      this.Properties["FolderPaths"].UpdateValue(string.Join(", ", this.FolderPaths));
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
      get { return this.ParentFolder.Path; }
      set { throw new InvalidOperationException("Folder path cannot be set directly for ConnectionFailureLogRecord"); }
    }

    /// <summary>
    /// Hides the base member with `new`, so only this class sees this list.
    /// </summary>
    private new List<string> FolderPaths => this.folderPaths;

    /// <summary>
    /// Provides list of paths that are used to merge data from different XDs.
    /// </summary>
    /// <returns>List of folder paths.</returns>
    public override IEnumerable<string> GetFolderPaths()
    {
      // Returns the list held by the record itself, so changes made by the caller show up here
      // too.
      return this.FolderPaths;
    }
  }

}
