using System;
using System.Linq;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Folders.Gpu
{
    /// <summary>
    ///     Contains GPU data collection settings
    /// </summary>
    public class GpuConfigurationSettings : ICloneable
    {
        #region Private Fields

        /// <summary>
        /// Collection is off until set, so a fresh instance collects nothing even with hosts
        /// listed.
        /// </summary>
        private bool _EnableGpuDataCollection = false;
        private string _DefaultGpuSSHCredentials;
        private int _DefaultGpuSSHPort = 22;
        private KeyedConfigurationCollection<GpuHostSettings> _GpuDataCollectionHosts = new KeyedConfigurationCollection<GpuHostSettings>();

        #endregion

        #region C'TOR / D'TOR

        /// <summary>
        ///     Initializes a new instance of the <see cref="GpuConfigurationSettings"/> class.
        /// </summary>
        public GpuConfigurationSettings()
        {
            // Starts with an empty collection so readers of GpuDataCollectionHosts do not meet
            // null on a new instance.
            GpuDataCollectionHosts = new KeyedConfigurationCollection<GpuHostSettings>();
            // Matches the field initializer; the standard SSH port is used when no port is
            // configured.
            DefaultGpuSSHPort = 22;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the value that indicates if GPU data collection is enabled
        /// </summary>
        [ConfigAttribute()]
        public bool EnableGpuDataCollection
        {
            get { return _EnableGpuDataCollection; }
            set { _EnableGpuDataCollection = value; }
        }

        /// <summary>
        ///     Gets or sets the default SSH credentials GUID
        /// </summary>
        [ConfigAttribute()]
        public string DefaultGpuSSHCredentials
        {
            get { return _DefaultGpuSSHCredentials; }
            set { _DefaultGpuSSHCredentials = value; }
        }

        /// <summary>
        ///     Gets or sets the default SSH port
        /// </summary>
        [ConfigAttribute()]
        public int DefaultGpuSSHPort
        {
            get { return _DefaultGpuSSHPort; }
            set { _DefaultGpuSSHPort = value; }
        }

        /// <summary>
        ///     Gets or sets the list of GPU data collection hosts
        /// </summary>
        [ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<GpuHostSettings> GpuDataCollectionHosts
        {
            get { return _GpuDataCollectionHosts; }
            set { _GpuDataCollectionHosts = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            KeyedConfigurationCollection<GpuHostSettings> hostsCollection = new KeyedConfigurationCollection<GpuHostSettings>();

            // A null host collection clones to an empty one instead of staying null.
            var hosts = _GpuDataCollectionHosts ?? new KeyedConfigurationCollection<GpuHostSettings>();

            if (hosts != null)
            {
                try
                {
                    // Use a snapshot of values to avoid concurrent modification while iterating
                    foreach (var host in hosts.Values.ToList())
                    {
                        // Null entries are dropped, so the clone can hold fewer hosts than the
                        // source.
                        if (host != null)
                        {
                            hostsCollection.Add((GpuHostSettings)host.Clone());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure the hosts copied so far are kept and the other settings are still
                    // copied, so callers get a partial clone and no exception.
                    log4net.LogManager.GetLogger(typeof(GpuConfigurationSettings)).Error("Clone failed while copying GPU host collection; returning partial clone.", ex);
                }
            }

            var copy =  new GpuConfigurationSettings()
            {
                EnableGpuDataCollection = this.EnableGpuDataCollection,
                DefaultGpuSSHCredentials = this.DefaultGpuSSHCredentials,
                DefaultGpuSSHPort = this.DefaultGpuSSHPort,
                GpuDataCollectionHosts = hostsCollection
            };

            return copy;
        }

        #endregion

        /// <summary>
        /// Hosts compare in collection order, so the same hosts in another order are not equal.
        /// GetHashCode is not overridden, so these objects should not be used as hash keys by
        /// value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GpuConfigurationSettings other)
            {
                // Null-safe collection handling
                var thisHosts = _GpuDataCollectionHosts ?? new KeyedConfigurationCollection<GpuHostSettings>();
                // A null collection on either side compares equal to an empty one.
                var otherHosts = other._GpuDataCollectionHosts ?? new KeyedConfigurationCollection<GpuHostSettings>();
                
                return this.EnableGpuDataCollection == other.EnableGpuDataCollection &&
                       this.DefaultGpuSSHCredentials == other.DefaultGpuSSHCredentials &&
                       this.DefaultGpuSSHPort == other.DefaultGpuSSHPort &&
                       thisHosts.SequenceEqual(otherHosts);
            }

            return false;
        }
    }
}
