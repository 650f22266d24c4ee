using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Folders.Gpu
{
    /// <summary>
    ///     Contains GPU data collection host settings for a single host
    /// </summary>
    public class GpuHostSettings : IKeyedItem, ICloneable
    {
        #region Private Fields

        /// <summary>
        /// This is the collection key (see GetKey), so two entries with the same HostName clash in
        /// a keyed collection.
        /// </summary>
        private string _HostName;
        private string _IP;
        private bool _Enable = false;
        private string _SshCredentials;
        /// <summary>
        /// Defaults to 0, not 22, when not set.
        /// </summary>
        private int _SshPort;
        private bool _TestConnectionSuccess = false;

        #endregion

        #region C'TOR / D'TOR

        /// <summary>
        ///     Initializes a new instance of the <see cref="GpuHostSettings"/> class.
        /// </summary>
        public GpuHostSettings()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the host name or IP address
        /// </summary>
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit =  false)]
        public string HostName
        {
            get { return _HostName; }
            set { _HostName = value; }
        }

        /// <summary>
        ///     Gets or sets the IP address of the host
        /// </summary>
        [ConfigAttribute()]
        public string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating if GPU data collection is enabled for this host
        /// </summary>
        [ConfigAttribute()]
        public bool Enable
        {
            get { return _Enable; }
            set { _Enable = value; }
        }

        /// <summary>
        ///     Gets or sets the SSH credentials GUID.
        /// </summary>
        [ConfigAttribute()]
        public string SshCredentials
        {
            get { return _SshCredentials; }
            set { _SshCredentials = value; }
        }

        /// <summary>
        ///     Gets or sets the SSH port for the host.
        /// </summary>
        [ConfigAttribute()]
        public int SshPort
        {
            get { return _SshPort; }
            set { _SshPort = value; }
        }

        /// <summary>
        /// Has no ConfigAttribute, so it is kept in memory only, yet Clone and Equals still include
        /// it.
        /// </summary>
        public bool TestConnectionSuccess
        {
            get { return _TestConnectionSuccess; }
            set { _TestConnectionSuccess = value; }
        }


        #endregion

        #region ICloneable Members

        /// <summary>
        /// All members are strings or value types, so this member-wise copy shares no mutable
        /// state.
        /// </summary>
        public object Clone()
        {
            var clone = new GpuHostSettings
            {
                HostName = this.HostName,
                IP = this.IP,
                Enable = this.Enable,
                SshCredentials = this.SshCredentials,
                SshPort = this.SshPort,
                TestConnectionSuccess = this.TestConnectionSuccess
            };

            return clone;
        }

        #endregion

        #region IKeyedItem Members

        public string GetKey()
        {
            return this.HostName;
        }

        #endregion

        /// <summary>
        /// Every field counts, including TestConnectionSuccess, so a host differs from its copy
        /// once a connection test result changes. GetHashCode is not overridden.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GpuHostSettings other)
            {
                return this.HostName == other.HostName &&
                       this.IP == other.IP &&
                       this.Enable == other.Enable &&
                       this.SshCredentials == other.SshCredentials &&
                       this.SshPort == other.SshPort &&
                       this.TestConnectionSuccess == other.TestConnectionSuccess;
            }

            return false;
        }
    }
}
