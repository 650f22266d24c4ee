/*
 * Represents a Linux DC as a folder container that also acts as an extension connection. It builds
 * connection settings from its tree item, falling back to a local route when the tree item lists
 * no alternatives. It tracks connection state, error text and the active information source. Those
 * values are reported to subscribers through change events. paLinuxComputerRecord finds this
 * object through the information source engine and uses its folder path.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxDCConnection : paLinuxDCContainer,
        IExtensionConnectionRecord
    {
        private string m_connectionError;
        private string m_currentInfoSourceName;
        private int m_connectionAttempts;
        private Guid m_currentInformationSourceId;
        private DateTime lastTimeStateChnged;
        private DateTime lastUpdateTimestamp;

        public paLinuxDCConnection(FolderRecordCreationParams p)
          : base(p)
        {
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.LinuxDC;
            }
        }

        /// <summary>
        /// Reads return Path, while writes go to the base sFolderPath, so a written value need not
        /// be what is read back.
        /// </summary>
        public override string sFolderPath
        {
            get
            {
                return this.Path;
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public string ConnectionError
        {
            get
            {
                return this.m_connectionError;
            }
            set
            {
                this.m_connectionError = value;
            }
        }

        public bool IsVolatile
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Read from the property bag and false when the IsConnected entry is absent; a stored
        /// value that is not a bool makes the cast throw.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                RecordProperty recordProperty;
                if (this.Properties.TryGetValue("IsConnected", out recordProperty))
                    return (bool)recordProperty.Value;
                return false;
            }
        }

        public event EventHandler ConnectionErrorChanged;

        public event EventHandler StateChanged;

        public DateTime LastTimeStateChnged
        {
            get
            {
                return this.lastTimeStateChnged;
            }
            private set
            {
                this.lastTimeStateChnged = value;
            }
        }

        public DateTime LastUpdateTimestamp
        {
            get
            {
                return this.lastUpdateTimestamp;
            }
            set
            {
                this.lastUpdateTimestamp = value;
            }
        }

        /// <summary>
        /// Null when the tree item is not a Linux DC connection item. CreateConnectionSpec and
        /// GetConnectionAlternatives use it without a null check.
        /// </summary>
        public cuLinuxDCConnectionTreeItem LinuxDCConfiguration
        {
            get
            {
                return this.treeItem as cuLinuxDCConnectionTreeItem;
            }
        }

        public paRepositoryRecord Connection
        {
            get
            {
                return this;
            }
        }

        public string CurrentInfoSourceName
        {
            get
            {
                return this.m_currentInfoSourceName;
            }
            private set
            {
                this.m_currentInfoSourceName = value;
            }
        }

        public bool HadConnectAttempts
        {
            get
            {
                return this.m_connectionAttempts != 0;
            }
        }

        public void IncrementConnectionAttempts()
        {
            ++this.m_connectionAttempts;
        }

        /// <summary>
        /// ExtensionType 8 marks a DC connection. The tree item's sName fills both Name and Url,
        /// and LastChangeSet is passed on as the change-set id.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec()
        {
            cuLinuxDCConnectionTreeItem linuxDcConfiguration = this.LinuxDCConfiguration;
            return new VMConnectionSettings()
            {
                ConnectionId = this.oGuid.ToString(),
                ExtensionType = 8,
                User = linuxDcConfiguration.UserName,
                Name = linuxDcConfiguration.sName,
                ChangeSetId = linuxDcConfiguration.LastChangeSet,
                Url = linuxDcConfiguration.sName
            };
        }

        /// <summary>
        /// With no configured alternatives, one local route is added, so callers always get at
        /// least one entry. The cast gives a new list holding the same objects.
        /// </summary>
        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            List<HypervisorConnectViaSettings> alternatives = this.LinuxDCConfiguration.GetConnectionAlternatives();
            if (alternatives.Count == 0)
                alternatives.Add(HypervisorConnectViaSettings.CreateLocal());
            return alternatives.Cast<IExtensionViaSettings>().ToList<IExtensionViaSettings>();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        public override Guid GetDataCollectorId()
        {
            return this.m_currentInformationSourceId;
        }

    /// <summary>
    /// Same flow as paLinuxComputerRecord.SetStatus, except that a state change here touches no
    /// error text, client state or connection type. A differing error, null included, still
    /// replaces ConnectionError and raises ConnectionErrorChanged.
    /// </summary>
    public void SetStatus(
      ExtensionConnectionState state,
      string error = null,
      string informationSourceName = null,
      Guid? informationSource = null)
    {
      if (informationSource.HasValue)
        this.m_currentInformationSourceId = informationSource.Value;
      if (informationSourceName != null)
        this.CurrentInfoSourceName = informationSourceName;
      if (this.State != state)
      {
        this.LastTimeStateChnged = DateTime.Now;
        this.State = state;
        if (this.StateChanged != null)
          this.StateChanged((object) this, EventArgs.Empty);
      }
      if (this.ConnectionError == error)
        return;
      this.ConnectionError = error;
      if (this.ConnectionErrorChanged == null)
        return;
      this.ConnectionErrorChanged((object) this, EventArgs.Empty);
    }

        public void SetvSanStatus(
          List<paRepositoryRecord> vsan,
          string errorMsg,
          string clusterName)
        {
        }

        #region Implementation of IExtensionConnectionRecord

        string IExtensionConnectionRecord.EntityName
        {
            get { return this.EntityName; }
        }

        #endregion
    }
}
